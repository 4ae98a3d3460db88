namespace LanraVia.Db
{
    public class Flag
    {
    }
}
