// Replacement for Pair of SharpKml.Dom: one entry of a StyleMap.
using System;

namespace SharpKml.Dom
{
    public enum StyleState
    {
        Normal,
        Highlight
    }

    public class Pair
    {
        public StyleState? State { get; set; }

        public Uri StyleUrl { get; set; }
    }
}
