namespace LanraVia
{
    public enum DrawQuality
    {
        Best
    }
}
