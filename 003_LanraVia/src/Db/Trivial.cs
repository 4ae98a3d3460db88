namespace LanraVia.Db
{
    public class Trivial
    {
    }
}
