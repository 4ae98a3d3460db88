namespace LanraVia.Db
{
    public class OAuthApi
    {
    }
}
