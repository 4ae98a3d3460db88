// Replacement for Description of SharpKml.Dom: a feature's description text.
namespace SharpKml.Dom
{
    public class Description
    {
        public string Text { get; set; }
    }
}
