namespace LanraVia.Localization
{
    /// <summary>
    /// Names of icons, from the resources of AppResources; the key is the member's name.
    /// </summary>
    public static class IconResources
    {
        public static string ICO_ROUTEPOINTADD => AppResources.ResourceManager.GetString("ICO_ROUTEPOINTADD", AppResources.Culture);
    }
}
