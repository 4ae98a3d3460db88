using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads and writes TomTom itineraries (.itn): a line for each point of one route,
    /// "longitude|latitude|name|type|" with the degrees times 100000; type 4 is the start, 2 the
    /// destination, 0 a point between.
    /// </summary>
    public class TomTomManager
    {
        /// <summary>
        /// The route read by ReadItn.
        /// </summary>
        public List<IMarkEx> Marks { get; private set; } = new List<IMarkEx>();

        public async Task ReadItn(Stream a_stream, string a_file)
        {
            var route = new RouteEx(new Route { Name = Path.GetFileNameWithoutExtension(a_file) }, null);
            using (var reader = new StreamReader(a_stream, Encoding.Latin1))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    var parts = line.Split('|');
                    if (parts.Length < 3 || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int lon) || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int lat))
                        continue;
                    route.RWPs.Add(new RouteWaypoint { Lon = lon / 100000.0, Lat = lat / 100000.0, Name = parts[2] });
                }
            }
            Marks = new List<IMarkEx> { route };
        }

        public void ExportItn(Stream a_stream, IMarkEx a_route)
        {
            var points = ((RouteEx)a_route).RWPs;
            var writer = new StreamWriter(a_stream, Encoding.Latin1);
            for (int i = 0; i < points.Count; i++)
            {
                int type = i == 0 ? 4 : i == points.Count - 1 ? 2 : 0;
                writer.Write(string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|\r\n", (int)System.Math.Round(points[i].Lon * 100000), (int)System.Math.Round(points[i].Lat * 100000), (points[i].Name ?? "").Replace("|", " "), type));
            }
            writer.Flush();
        }
    }
}
