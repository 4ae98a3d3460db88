namespace Wj
{
    public enum v1m
    {
        Unchanged,
        Color,
        Grayscale
    }
}
