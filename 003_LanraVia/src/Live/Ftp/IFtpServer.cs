namespace LanraVia.Live.Ftp
{
    /// <summary>
    /// A small FTP server that devices upload files to, telling about its messages and about
    /// files added and deleted.
    /// </summary>
    public interface IFtpServer
    {
        event MessageDelegate OnMessage;

        event FileAddedDelegate OnFileAdded;

        event FileDeletedDelegate OnFileDeleted;

        /// <summary>
        /// Serves the root folder on the port.
        /// </summary>
        void Start(int port, string root);

        void Stop();
    }
}
