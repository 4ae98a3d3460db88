namespace LanraVia.User
{
    public class UserSessionResponse
    {
        public string SessionToken { get; set; }

        public string SessionRefreshToken { get; set; }
    }
}
