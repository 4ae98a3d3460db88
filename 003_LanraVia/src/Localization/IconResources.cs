namespace LanraVia.Localization
{
    public static class IconResources
    {
    }
}
