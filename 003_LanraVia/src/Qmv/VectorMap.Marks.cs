using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Qmv
{
    public partial class VectorMap
    {
        readonly Dictionary<string, StyleTags> _markStyles = new Dictionary<string, StyleTags>();
        long _nextId;

        StyleTags MarkStyle(string tags, int minLevel)
        {
            if (!_markStyles.TryGetValue(tags, out StyleTags style))
                _markStyles[tags] = style = new StyleTags { Id = _markStyles.Count + 1, Tags = tags, Z0 = minLevel, Z1 = 32 };
            style.Count++;
            return style;
        }

        /// <summary>
        /// A new map made of marks (waypoints, tracks, routes).
        /// </summary>
        public void CreateNewWithMarkex(MapItem map, bool overwrite)
        {
            if (overwrite)
                foreach (var table in new[] { "info", "styles", "lines", "pois", "tiles", "renderthemes", "symbols" })
                    Connection.Execute("DROP TABLE IF EXISTS " + table);
            CreateNew(map);
            Connection.Execute("CREATE TABLE IF NOT EXISTS symbols (styleid INTEGER PRIMARY KEY, image BLOB)");
            _markStyles.Clear();
            _nextId = 0;
        }

        /// <summary>
        /// Adds the waypoint as a point with its symbol image, shown from the level.
        /// </summary>
        public void AddWaypoint(Waypoint waypoint, byte[] image, int minLevel)
        {
            var style = MarkStyle(",symbol=" + waypoint.Symbol + ",", minLevel);
            if (image != null)
                Connection.Execute("INSERT OR REPLACE INTO symbols (styleid, image) VALUES (?, ?)", style.Id, image);
            AddPoi(new Poi { Id = ++_nextId, StyleId = style.Id, Lat = waypoint.Lat, Lon = waypoint.Lon, Z = minLevel, Label = waypoint.Name, Info = waypoint.Info });
        }

        /// <summary>
        /// Adds the lines of a track or route, shown from the level.
        /// </summary>
        public void AddMarkex(IMarkEx markex, int minLevel)
        {
            if (markex.Track == null)
                return;
            var style = MarkStyle(",mark=" + markex.Datatype + ",", minLevel);
            foreach (var segment in markex.Track.Where(s => s.Count > 1))
            {
                var line = new Line { Id = ++_nextId, StyleId = style.Id, Label = markex.Mark.Name, Info = markex.Mark.Info };
                line.LatLons.AddRange(segment.Select(p => new LatLon { Lat = (float)p.Lat, Lon = (float)p.Lon }));
                AddLine(line, minLevel, 32);
            }
        }

        public void FinalizeNewMapWithMarkex(ReportProgressDelegate progress, bool vacuum)
        {
            FinalizeNewMap(_markStyles.Values.ToList(), progress, vacuum);
        }
    }
}
