namespace LanraVia.Db
{
    public class KmlFile
    {
    }
}
