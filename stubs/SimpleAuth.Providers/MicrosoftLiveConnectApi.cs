// Stand-in for MicrosoftLiveConnectApi of SimpleAuth.Providers: the Microsoft account sign-in; it
// signs nobody in.
using System.Net.Http;

namespace SimpleAuth.Providers
{
    public class MicrosoftLiveConnectApi : OAuthApi
    {
        public MicrosoftLiveConnectApi(string identifier, string clientId, string clientSecret, string redirectUrl, HttpMessageHandler handler = null)
            : base(identifier, clientId, clientSecret, redirectUrl, handler)
        {
        }
    }
}
