namespace Galtevio
{
    public enum CaptureProperty
    {
        ConvertRgb,
        Fps,
        FrameCount
    }
}
