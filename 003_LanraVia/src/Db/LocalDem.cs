namespace LanraVia.Db
{
    public class LocalDem
    {
    }
}
