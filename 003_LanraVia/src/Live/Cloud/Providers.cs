namespace LanraVia.Live.Cloud
{
    public enum Providers
    {
        DropBox,
        FTP,
        Ftp,
        OneDrive
    }
}
