namespace LanraVia.Db
{
    public class Allowed
    {
    }
}
