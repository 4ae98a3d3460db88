namespace LanraVia.Db
{
    public class SecureAuthStorage
    {
    }
}
