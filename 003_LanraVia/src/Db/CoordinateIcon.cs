using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// The cursor text of placing coordinates (a resource; its key where there is none).
    /// </summary>
    public static class CoordinateIcon
    {
        public static string Add => AppResources.ResourceManager.GetString(nameof(Add), AppResources.Culture);
    }
}
