namespace LanraVia.Db
{
    public class AuthenticatedApi
    {
    }
}
