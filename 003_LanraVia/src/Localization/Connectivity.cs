namespace LanraVia.Localization
{
    public static class Connectivity
    {
    }
}
