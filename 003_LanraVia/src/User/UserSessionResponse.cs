namespace LanraVia.User
{
    public class UserSessionResponse
    {
    }
}
