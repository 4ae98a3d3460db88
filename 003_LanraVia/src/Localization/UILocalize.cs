namespace LanraVia.Localization
{
    /// <summary>
    /// Texts of the map's drawing tools, from the resources of AppResources; the key is the
    /// member's name.
    /// </summary>
    public static class UILocalize
    {
        public static string DrawMoveH => AppResources.ResourceManager.GetString("DrawMoveH", AppResources.Culture);

        public static string DrawMoveV => AppResources.ResourceManager.GetString("DrawMoveV", AppResources.Culture);
    }
}
