using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Pois;
using LanraVia.Portal;
using Newtonsoft.Json;
using SQLite;

namespace LanraVia.Qmv
{
    /// <summary>
    /// A vector map file (SQLite): the map's description, the styles (tags and zoom range),
    /// lines and areas, points, raster tiles and the render themes stored with it.
    /// </summary>
    public partial class VectorMap : IDisposable
    {
        class InfoRow
        {
            public string key { get; set; }
            public string value { get; set; }
        }

        class StyleRow
        {
            public int id { get; set; }
            public string tags { get; set; }
            public double z0 { get; set; }
            public double z1 { get; set; }
            public int count { get; set; }
        }

        class LineRow
        {
            public long id { get; set; }
            public int styleid { get; set; }
            public string label { get; set; }
            public string info { get; set; }
            public byte[] latlons { get; set; }
            public byte[] rings { get; set; }
        }

        class PoiRow
        {
            public long id { get; set; }
            public int styleid { get; set; }
            public double lat { get; set; }
            public double lon { get; set; }
            public double z { get; set; }
            public string label { get; set; }
            public string info { get; set; }
        }

        class TileRow
        {
            public long id { get; set; }
            public int styleid { get; set; }
            public double west { get; set; }
            public double east { get; set; }
            public double north { get; set; }
            public double south { get; set; }
            public byte[] image { get; set; }
        }

        class ThemeRow
        {
            public string name { get; set; }
            public string xml { get; set; }
        }

        public VectorMap(SQLiteConnectionEx connection)
        {
            Connection = connection;
        }

        public SQLiteConnectionEx Connection { get; }

        /// <summary>
        /// The description of the map (after CreateNew or OpenForRead).
        /// </summary>
        public MapItem Map { get; private set; }

        public void Dispose()
        {
            Connection?.Dispose();
        }

        /// <summary>
        /// Makes the tables of a new map described by the item.
        /// </summary>
        public void CreateNew(MapItem map)
        {
            Connection.Execute("CREATE TABLE IF NOT EXISTS info (key TEXT PRIMARY KEY, value TEXT)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS styles (id INTEGER PRIMARY KEY, tags TEXT, z0 REAL, z1 REAL, count INTEGER)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS lines (id INTEGER PRIMARY KEY, styleid INTEGER, minlat REAL, maxlat REAL, minlon REAL, maxlon REAL, z0 REAL, z1 REAL, label TEXT, info TEXT, latlons BLOB, rings BLOB)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS pois (id INTEGER PRIMARY KEY, styleid INTEGER, lat REAL, lon REAL, z REAL, label TEXT, info TEXT)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS tiles (id INTEGER PRIMARY KEY, styleid INTEGER, west REAL, east REAL, north REAL, south REAL, z0 REAL, z1 REAL, image BLOB)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS renderthemes (name TEXT PRIMARY KEY, xml TEXT)");
            Map = map;
            Connection.Execute("INSERT OR REPLACE INTO info (key, value) VALUES ('map', ?)", JsonConvert.SerializeObject(map));
        }

        /// <summary>
        /// Opens the map; the stored description is read unless one is given.
        /// </summary>
        public void OpenForRead(MapItem map, ReportProgressDelegate progress)
        {
            if (map != null)
            {
                Map = map;
                return;
            }
            string json = Connection.Query<InfoRow>("SELECT key, value FROM info WHERE key = 'map'").FirstOrDefault()?.value;
            Map = json == null ? null : JsonConvert.DeserializeObject<MapItem>(json);
            if (Map == null)
                progress?.Invoke("No map description", eReportStatus.Error, 0);
        }

        /// <summary>
        /// Stores the styles and indexes the tables once all objects are added.
        /// </summary>
        public void FinalizeNewMap(List<StyleTags> styles, ReportProgressDelegate progress, bool vacuum)
        {
            Connection.RunInTransaction(() =>
            {
                foreach (var s in styles)
                    Connection.Execute("INSERT OR REPLACE INTO styles (id, tags, z0, z1, count) VALUES (?, ?, ?, ?, ?)", s.Id, s.Tags, s.Z0, s.Z1, s.Count);
            });
            Connection.Execute("CREATE INDEX IF NOT EXISTS lines_box ON lines (minlat, maxlat, minlon, maxlon)");
            Connection.Execute("CREATE INDEX IF NOT EXISTS pois_pos ON pois (lat, lon)");
            Connection.Execute("CREATE INDEX IF NOT EXISTS tiles_box ON tiles (south, north, west, east)");
            if (vacuum)
                Connection.Execute("VACUUM");
            progress?.Invoke(styles.Count + " styles", eReportStatus.Finished, 100);
        }

        public void AddTile(Tile tile)
        {
            var bb = tile.Boundingbox;
            Connection.Execute("INSERT INTO tiles (id, styleid, west, east, north, south, z0, z1, image) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
                tile.Id, tile.StyleId, tile.Left, tile.Right, tile.Top, tile.Bottom, bb?.Z0 ?? 0, bb?.Z1 ?? 32, tile.Bitmap);
        }

        /// <summary>
        /// Adds a line or area with its points.
        /// </summary>
        public void AddLine(Line line, float z0, float z1)
        {
            var p = line.LatLons;
            Connection.Execute("INSERT INTO lines (id, styleid, minlat, maxlat, minlon, maxlon, z0, z1, label, info, latlons, rings) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                line.Id, line.StyleId, p.Min(l => l.Lat), p.Max(l => l.Lat), p.Min(l => l.Lon), p.Max(l => l.Lon), z0, z1, line.Label, line.Info,
                p.SelectMany(l => new[] { l.Lat, l.Lon }).ToArray().ToByteArray(), p.OuterInnerIdx == null ? null : p.OuterInnerIdx.SelectMany(BitConverter.GetBytes).ToArray());
        }

        public void AddPoi(Poi poi)
        {
            Connection.Execute("INSERT INTO pois (id, styleid, lat, lon, z, label, info) VALUES (?, ?, ?, ?, ?, ?, ?)",
                poi.Id, poi.StyleId, poi.Lat, poi.Lon, poi.Z, poi.Label, poi.Info);
        }

        public bool HasTiles => Connection.ExecuteScalar<int>("SELECT COUNT(*) FROM tiles") > 0;

        public List<StyleTags> GetAllStyles()
        {
            return Connection.Query<StyleRow>("SELECT id, tags, z0, z1, count FROM styles").Select(ToStyle).ToList();
        }

        public StyleTags GetStyle(int id)
        {
            return Connection.Query<StyleRow>("SELECT id, tags, z0, z1, count FROM styles WHERE id = ?", id).Select(ToStyle).FirstOrDefault();
        }

        static StyleTags ToStyle(StyleRow r)
        {
            return new StyleTags { Id = r.id, Tags = r.tags, Z0 = (float)r.z0, Z1 = (float)r.z1, Count = r.count };
        }

        static Line ToLine(LineRow r)
        {
            var line = new Line { Id = r.id, StyleId = r.styleid, Label = r.label, Info = r.info };
            float[] v = r.latlons.ToFloatArray() ?? new float[0];
            for (int i = 0; i + 1 < v.Length; i += 2)
                line.LatLons.Add(new LatLon { Lat = v[i], Lon = v[i + 1] });
            if (r.rings != null)
                line.LatLons.OuterInnerIdx = Enumerable.Range(0, r.rings.Length / 4).Select(i => BitConverter.ToInt32(r.rings, i * 4)).ToArray();
            return line;
        }

        /// <summary>
        /// The lines and areas whose box meets the area and whose zoom range holds the zoom
        /// (or every zoom with allZooms).
        /// </summary>
        public IEnumerable<Line> GetLinesInArea(double north, double south, double east, double west, double zoom, bool allZooms, ReportProgressDelegate progress, bool ordered)
        {
            string sql = "SELECT id, styleid, label, info, latlons, rings FROM lines WHERE minlat <= ? AND maxlat >= ? AND minlon <= ? AND maxlon >= ?"
                + (allZooms ? "" : " AND z0 <= ? AND z1 >= ?") + (ordered ? " ORDER BY styleid, id" : "");
            var args = allZooms ? new object[] { north, south, east, west } : new object[] { north, south, east, west, zoom, zoom };
            return Connection.Query<LineRow>(sql, args).Select(ToLine);
        }

        public Line GetLineById(long id)
        {
            return Connection.Query<LineRow>("SELECT id, styleid, label, info, latlons, rings FROM lines WHERE id = ?", id).Select(ToLine).FirstOrDefault();
        }

        /// <summary>
        /// The lines at the zoom within the distance (degrees) of the position, nearest first.
        /// </summary>
        public Task<List<Line>> GetCloseLinesAsync(double latitude, double longitude, double zoom, double distance, ReportProgressDelegate progress)
        {
            return Task.Run(() =>
            {
                var pos = new Geo.Coordinate(latitude, longitude);
                return GetLinesInArea(latitude + distance, latitude - distance, longitude + distance, longitude - distance, zoom, false, progress, false)
                    .Select(l => (line: l, d: Distance(l, pos)))
                    .Where(x => x.d <= distance)
                    .OrderBy(x => x.d)
                    .Select(x => x.line)
                    .ToList();
            });
        }

        static double Distance(Line line, Geo.Coordinate pos)
        {
            double best = double.MaxValue;
            var p = line.LatLons;
            for (int i = 0; i < p.Count; i++)
            {
                var a = new Geo.Coordinate(p[i]);
                var b = i + 1 < p.Count ? new Geo.Coordinate(p[i + 1]) : a;
                var c = Geo.Calculations.FindClosestPoint(pos, out _, a, b);
                best = Math.Min(best, Math.Sqrt(Math.Pow(c.Latitude - pos.Latitude, 2) + Math.Pow(c.Longitude - pos.Longitude, 2)));
            }
            return best;
        }

        /// <summary>
        /// The raster tiles meeting the area whose zoom range holds the zoom (or all zooms).
        /// </summary>
        public IEnumerable<Tile> GetTilesIntersectingArea(double north, double south, double east, double west, double zoom, bool nearestZoom)
        {
            string sql = "SELECT id, styleid, west, east, north, south, image FROM tiles WHERE south <= ? AND north >= ? AND west <= ? AND east >= ?"
                + (nearestZoom ? " AND z0 <= ? AND z1 >= ?" : "");
            var args = nearestZoom ? new object[] { north, south, east, west, zoom, zoom } : new object[] { north, south, east, west };
            var rows = Connection.Query<TileRow>(sql, args);
            return rows.Select(r => new Tile { Id = r.id, StyleId = r.styleid, Left = (float)r.west, Right = (float)r.east, Top = (float)r.north, Bottom = (float)r.south, Bitmap = r.image });
        }

        /// <summary>
        /// The ids of the point styles of the category: those whose tags hold the category's key.
        /// </summary>
        public List<int> GetStylePoiFilter(Category category, IPoiSource source)
        {
            return GetAllStyles().Where(s => ("," + s.Tags + ",").Contains("," + category.Key + ",") || ("," + s.Tags + ",").Contains("," + category.Key + "=")).Select(s => s.Id).ToList();
        }

        /// <summary>
        /// The points in the area visible at the level, of the styles (all styles with null).
        /// </summary>
        public List<Poi> GetPoisInArea(double north, double south, double east, double west, int level, List<int> styles)
        {
            return Connection.Query<PoiRow>("SELECT id, styleid, lat, lon, z, label, info FROM pois WHERE lat <= ? AND lat >= ? AND lon <= ? AND lon >= ? AND z <= ?", north, south, east, west, level)
                .Where(r => styles == null || styles.Contains(r.styleid))
                .Select(r => new Poi { Id = r.id, StyleId = r.styleid, Lat = r.lat, Lon = r.lon, Z = (float)r.z, Label = r.label, Info = r.info })
                .ToList();
        }

        /// <summary>
        /// The lowest level from which points of the styles show; 0 when there are none.
        /// </summary>
        public int GetPoisMinLayer(List<int> styles)
        {
            var zs = Connection.Query<PoiRow>("SELECT styleid, z FROM pois").Where(r => styles == null || styles.Contains(r.styleid)).Select(r => r.z).ToList();
            return zs.Count == 0 ? 0 : (int)Math.Floor(zs.Min());
        }

        /// <summary>
        /// The web address the object's tags give; null when none.
        /// </summary>
        public string GetUrlItem(Poi poi)
        {
            return QmvHelper.GetTag(poi.Info, "website") ?? QmvHelper.GetTag(poi.Info, "url");
        }

        public string GetUrlItem(Line line)
        {
            return QmvHelper.GetTag(line.Info, "website") ?? QmvHelper.GetTag(line.Info, "url");
        }

        #region render themes

        public List<string> GetAllRenderThemeNames()
        {
            return Connection.Query<ThemeRow>("SELECT name FROM renderthemes ORDER BY name").Select(r => r.name).ToList();
        }

        /// <summary>
        /// The stored theme of the name (the first one when the name is not stored); null when
        /// the map holds none.
        /// </summary>
        public RenderTheme GetRenderTheme(string name, bool firstIfMissing)
        {
            var rows = Connection.Query<ThemeRow>("SELECT name, xml FROM renderthemes ORDER BY name");
            var row = rows.FirstOrDefault(r => r.name == name) ?? (firstIfMissing ? rows.FirstOrDefault() : null);
            return row == null ? null : new RenderTheme { Name = row.name, Xml = row.xml };
        }

        public void ImportRenderTheme(Stream stream, string name)
        {
            string xml = new StreamReader(stream).ReadToEnd();
            Connection.Execute("INSERT OR REPLACE INTO renderthemes (name, xml) VALUES (?, ?)", name, xml);
        }

        public void ExportRenderTheme(Stream stream, string name)
        {
            var theme = GetRenderTheme(name, false);
            if (theme == null)
                return;
            var writer = new StreamWriter(stream);
            writer.Write(theme.Xml);
            writer.Flush();
        }

        /// <summary>
        /// A temporary file for editing the theme of the name.
        /// </summary>
        public string GetFilenameForEditingRenderTheme(string name)
        {
            return Path.Combine(Path.GetTempPath(), string.Join("_", (name ?? "theme").Split(Path.GetInvalidFileNameChars())) + ".xml");
        }

        #endregion
    }
}
