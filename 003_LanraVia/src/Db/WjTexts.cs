using LanraVia.Localization;

namespace LanraVia.Db
{
    public class WjTexts
    {
        /// <summary>
        /// Texts of the explorer's tree (resources; the key where there is none).
        /// </summary>
        public static class Texts
        {
            public static string Database => AppResources.ResourceManager.GetString(nameof(Database), AppResources.Culture);
        }
    }
}
