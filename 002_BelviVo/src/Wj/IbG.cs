namespace Wj
{
    public enum IbG
    {
        Interleaved,
        Planar
    }
}
