namespace Wj
{
    /// <summary>
    /// Font face of the native text routines.
    /// </summary>
    public enum zFP
    {
        HersheyDuplex = 2
    }
}
