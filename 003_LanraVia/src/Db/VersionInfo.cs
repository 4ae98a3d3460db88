namespace LanraVia.Db
{
    public class VersionInfo
    {
    }
}
