using System.Resources;
using LanraVia.Localization;

namespace QvLoc.Resources
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resources6
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string t8200 => ResourceManager.GetString("t8200");
        public static string warning1194 => ResourceManager.GetString("warning1194");
    }
}
