namespace Wj
{
    /// <summary>
    /// Interpolation of the native resize; Auto is resolved by BFg.Lsv before the native call.
    /// </summary>
    public enum xFt
    {
        Auto = -1,
        Linear = 1,
        Default = Linear,
        Cubic = 2,
        Area = 3,
        HighQuality = 4
    }
}
