namespace LanraVia.Db
{
    public class LoginStatus
    {
    }
}
