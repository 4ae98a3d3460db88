namespace LanraVia.Db
{
    public class ProjParams
    {
    }
}
