namespace Wj
{
    public enum sF8
    {
        Linear,
        FillOutliers
    }
}
