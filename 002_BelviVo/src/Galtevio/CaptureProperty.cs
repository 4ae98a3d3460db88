namespace Galtevio
{
    /// <summary>
    /// The property ids of OpenCV's capture interface.
    /// </summary>
    public enum CaptureProperty
    {
        ConvertRgb = 16,
        Fps = 5,
        FrameCount = 7
    }
}
