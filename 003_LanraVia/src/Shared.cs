namespace LanraVia
{
    public class Shared
    {
    }
}
