// Stand-in for AuthenticatedApi of SimpleAuth, the sign-in service: the interactive sign-in needs
// a browser window that no host here provides, so it signs nobody in.
using System;
using System.Threading.Tasks;

namespace SimpleAuth
{
    public abstract class AuthenticatedApi
    {
        public Task<Account> Authenticate()
        {
            return Task.FromException<Account>(new NotSupportedException("No sign-in service is available."));
        }

        public void Logout()
        {
        }
    }
}
