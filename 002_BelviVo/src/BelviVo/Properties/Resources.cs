namespace BelviVo.Properties
{
    public static class Resources
    {
    }
}
