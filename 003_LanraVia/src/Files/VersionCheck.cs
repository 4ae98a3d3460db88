namespace LanraVia.Files
{
    public static class VersionCheck
    {
    }
}
