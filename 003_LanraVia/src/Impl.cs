namespace LanraVia
{
    public class Impl
    {
    }
}
