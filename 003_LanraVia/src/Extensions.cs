namespace LanraVia
{
    public static class Extensions
    {
    }
}
