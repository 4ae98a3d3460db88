namespace LanraVia.Db
{
    /// <summary>
    /// The kind of a connection: a local folder of databases, an FTP server or a cloud storage.
    /// </summary>
    public enum ConnectionType
    {
        Folder,
        Local = Folder,
        Ftp,
        ftp = Ftp,
        FtpCompleteConnection,
        Cloud,
        cloud = Cloud
    }
}
