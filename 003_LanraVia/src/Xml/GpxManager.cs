using System.Collections.Generic;
using System.Xml.Linq;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads and writes GPX 1.1: waypoints, routes and tracks.
    /// </summary>
    public partial class GpxManager
    {
        public static readonly XNamespace Gpx = "http://www.topografix.com/GPX/1/1";

        /// <summary>
        /// The marks read by Read.
        /// </summary>
        public List<IMarkEx> Marks { get; private set; } = new List<IMarkEx>();
    }
}
