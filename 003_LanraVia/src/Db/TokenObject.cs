namespace LanraVia.Db
{
    public interface TokenObject
    {
    }
}
