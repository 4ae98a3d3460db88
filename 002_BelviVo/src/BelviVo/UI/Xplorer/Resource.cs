using System.Resources;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resource
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string QvMenuText_ChangeTable => ResourceManager.GetString("QvMenuText_ChangeTable");
        public static string QvMenuText_Close => ResourceManager.GetString("QvMenuText_Close");
        public static string QvMenuText_ShowIn => ResourceManager.GetString("QvMenuText_ShowIn");
    }
}
