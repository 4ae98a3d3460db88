namespace LanraVia.Live.Ftp
{
    public delegate void MessageDelegate(string message);
}
