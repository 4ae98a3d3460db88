// Replacement for BasicLink of SharpKml.Dom: a link to a file.
using System;

namespace SharpKml.Dom
{
    public class BasicLink
    {
        public Uri Href { get; set; }
    }
}
