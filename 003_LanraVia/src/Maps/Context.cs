namespace LanraVia.Maps
{
    public static class Context
    {
    }
}
