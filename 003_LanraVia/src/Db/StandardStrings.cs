using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// Texts used in several places (resources; the key where there is none).
    /// </summary>
    public static class StandardStrings
    {
        public static string Setting => AppResources.ResourceManager.GetString(nameof(Setting), AppResources.Culture);
    }
}
