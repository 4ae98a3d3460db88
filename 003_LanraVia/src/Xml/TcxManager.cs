using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads Training Center XML: a track for each activity (its laps are segments) and for each
    /// course, with heart rate and cadence; the course points become waypoints.
    /// </summary>
    public class TcxManager
    {
        public TcxManager(Stream a_stream)
        {
            var root = XDocument.Load(a_stream).Root;
            XNamespace ns = root.Name.Namespace;
            foreach (var activity in root.Descendants(ns + "Activity"))
                Marks.Add(ReadTrack((string)activity.Element(ns + "Id") ?? (string)activity.Attribute("Sport"), activity.Elements(ns + "Lap").Select(l => l.Elements(ns + "Track").SelectMany(t => t.Elements(ns + "Trackpoint")))));
            foreach (var course in root.Descendants(ns + "Course"))
            {
                Marks.Add(ReadTrack((string)course.Element(ns + "Name"), course.Elements(ns + "Track").Select(t => t.Elements(ns + "Trackpoint"))));
                foreach (var point in course.Elements(ns + "CoursePoint"))
                {
                    var position = point.Element(ns + "Position");
                    Marks.Add(new WaypointEx(new Waypoint
                    {
                        Name = (string)point.Element(ns + "Name"),
                        Info = (string)point.Element(ns + "Notes"),
                        Lat = Number(position, "LatitudeDegrees"),
                        Lon = Number(position, "LongitudeDegrees"),
                        Alt = Number(point, "AltitudeMeters"),
                        Datetime = Time(point),
                    }, null));
                }
            }
        }

        /// <summary>
        /// The marks of the file.
        /// </summary>
        public List<IMarkEx> Marks { get; } = new List<IMarkEx>();

        static double Number(XElement a_parent, string a_name)
        {
            var e = a_parent?.Element(a_parent.Name.Namespace + a_name);
            string s = (string)e?.Element(e.Name.Namespace + "Value") ?? (string)e;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
        }

        static DateTime Time(XElement a_point)
        {
            string s = (string)a_point.Element(a_point.Name.Namespace + "Time");
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime t) ? t : default(DateTime);
        }

        static TrackEx ReadTrack(string a_name, IEnumerable<IEnumerable<XElement>> a_segments)
        {
            var track = new TrackEx(new Track { Name = a_name }, null);
            foreach (var segment in a_segments)
            {
                bool first = track.Points.Count > 0;
                foreach (var p in segment)
                {
                    var position = p.Element(p.Name.Namespace + "Position");
                    if (position == null)
                        continue;
                    track.Points.Add(new Trackpoint
                    {
                        Lat = Number(position, "LatitudeDegrees"),
                        Lon = Number(position, "LongitudeDegrees"),
                        Alt = Number(p, "AltitudeMeters"),
                        Datetime = Time(p),
                        HeartBeatsPerMinute = (int)Number(p, "HeartRateBpm"),
                        StepsPerMinute = (int)Number(p, "Cadence"),
                        Fp = first,
                    });
                    first = false;
                }
            }
            track.ClearSegments();
            return track;
        }
    }
}
