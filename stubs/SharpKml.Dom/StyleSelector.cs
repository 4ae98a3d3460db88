// Replacement for StyleSelector of SharpKml.Dom: the base of Style and StyleMap, found by its id.
namespace SharpKml.Dom
{
    public abstract class StyleSelector : Element
    {
        public string Id { get; set; }
    }
}
