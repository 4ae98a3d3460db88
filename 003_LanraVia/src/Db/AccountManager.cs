namespace LanraVia.Db
{
    public class AccountManager
    {
    }
}
