// Stand-in for OAuthApi of SimpleAuth: an OAuth sign-in service; it signs nobody in (see
// AuthenticatedApi), so the client settings are not kept.
using System.Net.Http;

namespace SimpleAuth
{
    public class OAuthApi : AuthenticatedApi
    {
        public OAuthApi(string identifier, string clientId, string clientSecret, string redirectUrl, HttpMessageHandler handler = null)
        {
        }

        public string[] Scopes { get; set; }
    }
}
