using System.Resources;

namespace LanraVia.Localization
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class ErrorMessages
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string NoGpsDataProvider => ResourceManager.GetString("NoGpsDataProvider");
    }
}
