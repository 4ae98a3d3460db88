namespace LanraVia.Live.Ftp
{
    public delegate void FileDeletedDelegate(string path);
}
