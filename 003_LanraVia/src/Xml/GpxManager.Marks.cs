using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using LanraVia.Db;

namespace LanraVia.Xml
{
    public partial class GpxManager
    {
        static string N(double v)
        {
            return v.ToString("R", CultureInfo.InvariantCulture);
        }

        static XElement Point(string tag, double lat, double lon, double alt, DateTime time, string name, string desc, string sym)
        {
            var e = new XElement(Gpx + tag, new XAttribute("lat", N(lat)), new XAttribute("lon", N(lon)));
            if (alt != 0)
                e.Add(new XElement(Gpx + "ele", N(alt)));
            if (time != default(DateTime))
                e.Add(new XElement(Gpx + "time", time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)));
            if (!string.IsNullOrEmpty(name))
                e.Add(new XElement(Gpx + "name", name));
            if (!string.IsNullOrEmpty(desc))
                e.Add(new XElement(Gpx + "desc", desc));
            if (!string.IsNullOrEmpty(sym))
                e.Add(new XElement(Gpx + "sym", sym));
            return e;
        }

        /// <summary>
        /// Writes the waypoints, routes and tracks of the marks; symbols are named by
        /// symbolName when it is given; with metadata the creator's name and time are written.
        /// </summary>
        public void Export(Stream stream, IEnumerable<IMarkEx> marks, string creator, bool metadata, Func<string, string> symbolName)
        {
            var gpx = new XElement(Gpx + "gpx", new XAttribute("version", "1.1"), new XAttribute("creator", creator ?? ""));
            if (metadata)
                gpx.Add(new XElement(Gpx + "metadata", new XElement(Gpx + "time", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture))));
            string Sym(string s) => symbolName == null ? s : symbolName(s);

            foreach (var m in marks.Where(m => m.Mark is Waypoint))
            {
                var w = (Waypoint)m.Mark;
                gpx.Add(Point("wpt", w.Lat, w.Lon, w.Alt, w.Datetime, w.Name, w.Info, Sym(w.Symbol)));
            }
            foreach (var r in marks.OfType<RouteEx>())
            {
                var rte = new XElement(Gpx + "rte", new XElement(Gpx + "name", r.Mark.Name));
                foreach (var p in r.RWPs)
                    rte.Add(Point("rtept", p.Lat, p.Lon, p.Alt, default(DateTime), p.Name, p.Info, Sym(p.Symbol)));
                gpx.Add(rte);
            }
            foreach (var t in marks.OfType<TrackEx>())
            {
                var trk = new XElement(Gpx + "trk", new XElement(Gpx + "name", t.Mark.Name));
                foreach (var segment in t.Track)
                    trk.Add(new XElement(Gpx + "trkseg", segment.Select(p => Point("trkpt", p.Lat, p.Lon, p.Alt, p.Datetime, null, null, null))));
                gpx.Add(trk);
            }
            new XDocument(new XDeclaration("1.0", "utf-8", null), gpx).Save(stream);
        }

        static double Number(XElement e, string name)
        {
            string s = (string)e.Attribute(name) ?? (string)e.Element(e.Name.Namespace + name);
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
        }

        static DateTime Time(XElement e)
        {
            string s = (string)e.Element(e.Name.Namespace + "time");
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime t) ? t : default(DateTime);
        }

        static string Text(XElement e, string name)
        {
            return (string)e.Element(e.Name.Namespace + name);
        }

        /// <summary>
        /// Reads the waypoints, routes and tracks of a GPX 1.0 or 1.1 file into Marks.
        /// </summary>
        public Task Read(Stream stream)
        {
            var root = XDocument.Load(stream).Root;
            XNamespace ns = root.Name.Namespace;
            Marks = new List<IMarkEx>();

            foreach (var e in root.Elements(ns + "wpt"))
                Marks.Add(new WaypointEx(new Waypoint { Lat = Number(e, "lat"), Lon = Number(e, "lon"), Alt = Number(e, "ele"), Datetime = Time(e), Name = Text(e, "name"), Info = Text(e, "desc"), Symbol = Text(e, "sym") }, null));

            foreach (var e in root.Elements(ns + "rte"))
            {
                var route = new RouteEx(new Route { Name = Text(e, "name") }, null);
                foreach (var p in e.Elements(ns + "rtept"))
                    route.RWPs.Add(new RouteWaypoint { Lat = Number(p, "lat"), Lon = Number(p, "lon"), Alt = Number(p, "ele"), Name = Text(p, "name"), Info = Text(p, "desc") });
                Marks.Add(route);
            }

            foreach (var e in root.Elements(ns + "trk"))
            {
                var track = new TrackEx(new Track { Name = Text(e, "name") }, null);
                foreach (var seg in e.Elements(ns + "trkseg"))
                {
                    bool first = track.Points.Count > 0;
                    foreach (var p in seg.Elements(ns + "trkpt"))
                    {
                        track.Points.Add(new Trackpoint { Lat = Number(p, "lat"), Lon = Number(p, "lon"), Alt = Number(p, "ele"), Datetime = Time(p), Fp = first });
                        first = false;
                    }
                }
                Marks.Add(track);
            }
            return Task.CompletedTask;
        }
    }
}
