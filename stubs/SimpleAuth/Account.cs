// Replacement for Account of SimpleAuth: the signed-in account a sign-in hands back.
namespace SimpleAuth
{
    public class Account
    {
    }
}
