namespace LanraVia
{
    public static class AllowedHelper
    {
    }
}
