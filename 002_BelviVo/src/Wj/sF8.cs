namespace Wj
{
    /// <summary>
    /// Flags of the native warp routines.
    /// </summary>
    [System.Flags]
    public enum sF8
    {
        Linear = 1,
        FillOutliers = 8
    }
}
