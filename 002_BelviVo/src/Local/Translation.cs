using System.Resources;
using LanraVia.Localization;

namespace Local
{
    /// <summary>
    /// Texts looked up by key. The resource file is not part of the code: each key is its own text.
    /// </summary>
    public static class Translation
    {
        public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

        public static string Get(string key)
        {
            return ResourceManager.GetString(key);
        }
    }
}
