namespace LanraVia.User
{
    public class Ur
    {
    }
}
