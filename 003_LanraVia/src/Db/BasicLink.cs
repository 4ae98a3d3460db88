namespace LanraVia.Db
{
    public class BasicLink
    {
    }
}
