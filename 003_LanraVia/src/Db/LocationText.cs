using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// Texts of selecting places (resources; the key where there is none).
    /// </summary>
    public class LocationText
    {
        public static class SelectIcon
        {
            public static string cursor => AppResources.ResourceManager.GetString(nameof(SelectIcon) + "." + nameof(cursor), AppResources.Culture);
        }
    }
}
