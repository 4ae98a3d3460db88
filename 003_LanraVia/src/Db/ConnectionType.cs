namespace LanraVia.Db
{
    public enum ConnectionType
    {
        Folder,
        ftp,
        cloud,
        Cloud,
        Ftp,
        FtpCompleteConnection,
        Local
    }
}
