namespace BelviVo
{
    public static class HelperSystem
    {
    }
}
