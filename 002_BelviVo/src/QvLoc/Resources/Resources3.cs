using System.Resources;
using LanraVia.Localization;

namespace QvLoc.Resources
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class Resources3
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string r0073 => ResourceManager.GetString("r0073");
    }
}
