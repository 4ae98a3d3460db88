namespace LanraVia.Db
{
    public class FileEx
    {
    }
}
