namespace LanraVia.Db
{
    public class Downloader
    {
    }
}
