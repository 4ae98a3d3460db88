using System.Resources;
using LanraVia.Localization;

namespace QvxPhotos
{
    /// <summary>
    /// A resource class. Its resource file is not part of the code; each string's key is its
    /// member's name.
    /// </summary>
    public static class strings
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string PhotoIsAt => ResourceManager.GetString("PhotoIsAt");
        public static string PictureIsNotHit => ResourceManager.GetString("PictureIsNotHit");
        public static string SlideShow_Zoom => ResourceManager.GetString("SlideShow_Zoom");
    }
}
