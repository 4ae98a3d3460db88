namespace Wj
{
    public enum a71
    {
        BasaJI
    }
}
