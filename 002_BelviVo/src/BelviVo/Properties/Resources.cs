using System.Globalization;
using System.Resources;
using LanraVia.Localization;

namespace BelviVo.Properties
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resources
    {
        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string BackupDb => ResourceManager.GetString("BackupDb", resourceCulture);
        public static string NewXplorerDataset => ResourceManager.GetString("NewXplorerDataset", resourceCulture);
    }
}
