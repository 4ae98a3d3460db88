namespace Wj
{
    public enum ept
    {
        Vertical,
        Horizontal,
        Both,
        FlipVertical
    }
}
