namespace Wj
{
    public enum QFh
    {
        L8
    }
}
