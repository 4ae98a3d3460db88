namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// The services a cloud or FTP connection uses; the new-connection dialog offers the two
    /// cloud services by their values (2 and 1).
    /// </summary>
    public enum Providers
    {
        FTP,
        Ftp = FTP,
        DropBox,
        OneDrive
    }
}
