namespace LanraVia.Db
{
    public class KmzFile
    {
    }
}
