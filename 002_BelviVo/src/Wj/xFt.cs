namespace Wj
{
    public enum xFt
    {
        Default,
        Auto,
        Linear,
        Cubic,
        Area,
        HighQuality
    }
}
