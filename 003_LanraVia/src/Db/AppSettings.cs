namespace LanraVia.Db
{
    public class AppSettings
    {
    }
}
