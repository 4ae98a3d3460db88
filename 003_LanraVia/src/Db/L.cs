using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// Texts of the cloud connections (resources; the key where there is none).
    /// </summary>
    public class L
    {
        public static class LL
        {
            public static string cancelled => AppResources.ResourceManager.GetString(nameof(cancelled), AppResources.Culture);
            public static string SuccesfulConnect => AppResources.ResourceManager.GetString(nameof(SuccesfulConnect), AppResources.Culture);
        }
    }
}
