namespace Wj
{
    public enum StreamValue
    {
        CorrectionRotation,
        CorrectionScale,
        Position,
        State,
        Width,
        XOffset,
        YCenterCorrectionFactor,
        YOffset
    }
}
