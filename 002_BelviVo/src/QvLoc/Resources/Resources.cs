using System.Resources;
using LanraVia.Localization;

namespace QvLoc.Resources
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resources
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string CLSuyFv => ResourceManager.GetString("CLSuyFv");
        public static string CZsd => ResourceManager.GetString("CZsd");
        public static string Find => ResourceManager.GetString("Find");
        public static string IBsxK => ResourceManager.GetString("IBsxK");
        public static string r1751 => ResourceManager.GetString("r1751");
        public static string r1811 => ResourceManager.GetString("r1811");
        public static string RefellipsoidHelpText => ResourceManager.GetString("RefellipsoidHelpText");
        public static string RefEllipsoidName => ResourceManager.GetString("RefEllipsoidName");
        public static string xo12 => ResourceManager.GetString("xo12");
    }
}
