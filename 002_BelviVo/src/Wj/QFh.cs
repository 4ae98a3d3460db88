namespace Wj
{
    /// <summary>
    /// Line type of the native drawing routines.
    /// </summary>
    public enum QFh
    {
        L8 = 8
    }
}
