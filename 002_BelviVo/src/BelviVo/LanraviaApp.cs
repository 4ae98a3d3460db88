namespace BelviVo
{
    public static class LanraviaApp
    {
    }
}
