namespace LanraVia.Db
{
    public class LocalDemManager
    {
    }
}
