namespace LanraVia.Live.Ftp
{
    public delegate void FileAddedDelegate(string path);
}
