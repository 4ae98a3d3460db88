// Stand-in for DropBoxApi of SimpleAuth.Providers: the Dropbox sign-in; it signs nobody in.
using System.Net.Http;

namespace SimpleAuth.Providers
{
    public class DropBoxApi : OAuthApi
    {
        public DropBoxApi(string identifier, string clientId, string clientSecret, string redirectUrl, HttpMessageHandler handler = null)
            : base(identifier, clientId, clientSecret, redirectUrl, handler)
        {
        }
    }
}
