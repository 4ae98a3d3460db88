using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// Texts of the explorer's columns (resources; the key where there is none).
    /// </summary>
    public class Localize
    {
        private static string Text(string a_key) => AppResources.ResourceManager.GetString(a_key, AppResources.Culture);

        public static class ccm
        {
            public static string Tags_jk => Text(nameof(Tags_jk));
        }

        public static class tagsHeadLine
        {
            public static string tags__ => Text(nameof(tags__));
        }
    }
}
