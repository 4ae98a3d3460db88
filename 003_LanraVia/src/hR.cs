namespace LanraVia
{
    public static class hR
    {
    }
}
