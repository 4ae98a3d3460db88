namespace LanraVia.Db
{
    public class Localize
    {
    }
}
