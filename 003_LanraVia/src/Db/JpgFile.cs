namespace LanraVia.Db
{
    public class JpgFile
    {
    }
}
