namespace LanraVia.Live.Cloud
{
    public enum ConnectionStatus
    {
        Failed,
        Connected,
        Disconnected,
        NotConnected,
        Success,
        Error
    }
}
