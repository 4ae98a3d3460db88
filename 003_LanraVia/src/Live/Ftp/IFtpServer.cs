namespace LanraVia.Live.Ftp
{
    public interface IFtpServer
    {
    }
}
