namespace LanraVia.Db
{
    public class L
    {
    }
}
