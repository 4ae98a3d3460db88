namespace LanraVia.Db
{
    public class Symbol
    {
    }
}
