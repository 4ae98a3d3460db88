using System.Globalization;
using System.Resources;

namespace LanraVia.Localization
{
    /// <summary>
    /// The resource manager of the resource classes. Their resource files are not part of the code,
    /// so it holds no entry: each key is given back as its own text.
    /// </summary>
    public class KeyResourceManager : ResourceManager
    {
        public override string GetString(string name, CultureInfo culture)
        {
            return name;
        }
    }
}
