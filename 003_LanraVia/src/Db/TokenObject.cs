namespace LanraVia.Db
{
    public class TokenObject
    {
    }
}
