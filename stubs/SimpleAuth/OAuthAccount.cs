// Replacement for OAuthAccount of SimpleAuth: an account holding its OAuth tokens.
namespace SimpleAuth
{
    public class OAuthAccount : Account
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }
}
