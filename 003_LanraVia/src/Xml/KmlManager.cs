using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Writes KML 2.2: a placemark for each waypoint (point), route and track (line).
    /// </summary>
    public class KmlManager
    {
        public static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        static string Coordinates(double a_lat, double a_lon, double a_alt)
        {
            return string.Join(",", new[] { a_lon, a_lat, a_alt }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        static XElement Placemark(IMark a_mark, XElement a_geometry)
        {
            var placemark = new XElement(Kml + "Placemark", new XElement(Kml + "name", a_mark.Name ?? ""));
            if (!string.IsNullOrEmpty(a_mark.Info))
                placemark.Add(new XElement(Kml + "description", a_mark.Info));
            placemark.Add(a_geometry);
            return placemark;
        }

        static XElement Line(System.Collections.Generic.IEnumerable<IMarkPoint> a_points)
        {
            return new XElement(Kml + "LineString", new XElement(Kml + "tessellate", 1),
                new XElement(Kml + "coordinates", string.Join(" ", a_points.Select(p => Coordinates(p.Lat, p.Lon, p.Alt)))));
        }

        /// <summary>
        /// Writes the waypoints, routes and tracks of the selection into the file; the creator
        /// (name and version of the program) goes into the document's description. A KMZ file is
        /// a zip holding the KML document as doc.kml.
        /// </summary>
        public void Export(string a_file, Selection a_selection, string a_creator, bool a_kmz = false)
        {
            var document = new XElement(Kml + "Document", new XElement(Kml + "description", a_creator ?? ""));
            foreach (var m in a_selection)
            {
                switch (m)
                {
                    case WaypointEx w:
                        document.Add(Placemark(w.Mark, new XElement(Kml + "Point", new XElement(Kml + "coordinates", Coordinates(w.Mark.Lat, w.Mark.Lon, w.Mark.Alt)))));
                        break;
                    case RouteEx r:
                        document.Add(Placemark(r.Mark, Line(r.RWPs)));
                        break;
                    case TrackEx t:
                        var lines = t.Track.Where(s => s.Count > 0).Select(Line).ToList();
                        document.Add(Placemark(t.Mark, lines.Count == 1 ? lines[0] : new XElement(Kml + "MultiGeometry", lines)));
                        break;
                }
            }
            var kml = new XDocument(new XDeclaration("1.0", "utf-8", null), new XElement(Kml + "kml", document));
            if (!a_kmz)
            {
                kml.Save(a_file);
                return;
            }
            using (var stream = File.Create(a_file))
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            using (var entry = zip.CreateEntry("doc.kml").Open())
                kml.Save(entry);
        }
    }
}
