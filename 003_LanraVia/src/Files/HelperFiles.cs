namespace LanraVia.Files
{
    public static class HelperFiles
    {
    }
}
