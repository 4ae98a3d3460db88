namespace Wj
{
    /// <summary>
    /// Read mode of the native image reader.
    /// </summary>
    public enum v1m
    {
        Unchanged = -1,
        Grayscale = 0,
        Color = 1
    }
}
