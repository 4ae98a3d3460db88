using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// Style sheets of the web views, read from the core's resources.
    /// </summary>
    public static class WebResourceCss
    {
        private static readonly ConcurrentDictionary<string, string> _loaded = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The style sheet of the name (the end of a resource name); null when the core holds
        /// none. Read once.
        /// </summary>
        public static async Task<string> LoadFromCoreResources(string a_name)
        {
            if (_loaded.TryGetValue(a_name, out string css))
                return css;
            var assembly = typeof(WebResourceCss).Assembly;
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(a_name));
            if (resource == null)
                return null;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                css = await reader.ReadToEndAsync();
            _loaded[a_name] = css;
            return css;
        }
    }
}
