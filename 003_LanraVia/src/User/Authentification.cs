namespace LanraVia.User
{
    public class Authentification
    {
    }
}
