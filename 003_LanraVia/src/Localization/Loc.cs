using System.Resources;

namespace LanraVia.localization
{
    /// <summary>
    /// Texts looked up by key. The resource file is not part of the code: each key is its own text.
    /// </summary>
    public static class Loc
    {
        public static ResourceManager ResourceManager { get; } = new LanraVia.Localization.KeyResourceManager();

        public static string Txt(string key)
        {
            return ResourceManager.GetString(key);
        }
    }
}
