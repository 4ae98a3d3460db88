namespace LanraVia.Db
{
    public class FileNamePathMarkInfo
    {
    }
}
