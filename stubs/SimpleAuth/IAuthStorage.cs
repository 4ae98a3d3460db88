// Stand-in for IAuthStorage of SimpleAuth: the store a sign-in keeps its tokens in. The sign-in
// stand-in signs nobody in, so it never stores anything.
namespace SimpleAuth
{
    public interface IAuthStorage
    {
    }
}
