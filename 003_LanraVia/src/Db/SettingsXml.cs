namespace LanraVia.Db
{
    public static class SettingsXml
    {
    }
}
