namespace LanraVia.Db
{
    /// <summary>
    /// The store the cloud sign-ins keep their tokens in.
    /// </summary>
    public class SecureAuthStorage : SimpleAuth.IAuthStorage
    {
    }
}
