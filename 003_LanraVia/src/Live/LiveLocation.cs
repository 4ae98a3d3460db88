namespace LanraVia.Live
{
    public static class LiveLocation
    {
    }
}
