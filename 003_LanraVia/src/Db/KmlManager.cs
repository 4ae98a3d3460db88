namespace LanraVia.Db
{
    public class KmlManager
    {
    }
}
