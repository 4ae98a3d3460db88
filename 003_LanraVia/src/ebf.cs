namespace LanraVia
{
    public class ebf
    {
    }
}
