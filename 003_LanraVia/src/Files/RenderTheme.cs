using System.Collections.Generic;

namespace LanraVia.Files
{
    /// <summary>
    /// A render theme as stored: its name, the XML and the symbol images by name.
    /// </summary>
    public class RenderTheme
    {
        public string Name { get; set; }

        public string Xml { get; set; }

        /// <summary>
        /// Symbol images by the name the XML gives them; null when they are loaded on demand.
        /// </summary>
        public Dictionary<string, byte[]> Icons { get; set; }
    }
}
