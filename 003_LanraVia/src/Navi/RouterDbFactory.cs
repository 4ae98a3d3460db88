namespace LanraVia.Navi
{
    public static class RouterDbFactory
    {
    }
}
