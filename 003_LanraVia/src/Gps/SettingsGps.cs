namespace LanraVia.Gps
{
    public static class SettingsGps
    {
    }
}
