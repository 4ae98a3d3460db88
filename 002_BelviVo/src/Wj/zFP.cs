namespace Wj
{
    public enum zFP
    {
        HersheyDuplex
    }
}
