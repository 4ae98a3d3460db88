namespace LanraVia
{
    public enum Features
    {
        GpsSendReceive,
        None
    }
}
