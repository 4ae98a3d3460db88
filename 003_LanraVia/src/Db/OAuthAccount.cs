namespace LanraVia.Db
{
    public class OAuthAccount
    {
    }
}
