namespace LanraVia.User
{
    public class joins
    {
    }
}
