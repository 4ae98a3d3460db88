namespace Wj
{
    /// <summary>
    /// Flip direction of GpV.gTj.
    /// </summary>
    [System.Flags]
    public enum ept
    {
        Horizontal = 1,
        Vertical = 2,
        FlipVertical = Vertical,
        Both = Horizontal | Vertical
    }
}
