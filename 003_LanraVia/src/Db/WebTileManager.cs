using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// The tiles of an online map: from its cache database when they are there, else from the
    /// server (the map's url with {x}, {y} and {z} in it), kept in the cache. A manager over a
    /// cache database alone only reads the cache.
    /// </summary>
    public class WebTileManager : ITileLoader
    {
        private readonly MapItem _map;
        private readonly ReportProgressDelegate _progress;
        private readonly bool _vector;
        private ViewModel _cache;

        /// <summary>
        /// a_vector: the tiles are vector tiles (sent compressed).
        /// </summary>
        public WebTileManager(MapItem a_map, ViewModel a_cache, ReportProgressDelegate a_progress, bool a_vector)
        {
            _map = a_map;
            _cache = a_cache;
            _progress = a_progress;
            _vector = a_vector;
        }

        public WebTileManager(SQLiteConnectionEx a_cache)
        {
            _cache = new ViewModel(a_cache);
        }

        public string LastError { get; private set; }

        public string LastTileInfo { get; private set; }

        /// <summary>
        /// Makes sure the cache database has its table of tiles.
        /// </summary>
        public void Init()
        {
            if (_cache != null && !_cache.IsReadOnly)
                _cache.CreateTable<MapTile>();
        }

        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            if (_cache != null && (_map == null || _map.UseCache))
            {
                var cached = _cache.GetMapTile(zoom, x, y);
                if (cached?.Tile != null)
                {
                    LastTileInfo = _cache.Name + " " + zoom + "/" + x + "/" + y;
                    return cached.Tile;
                }
            }
            if (_map == null || !_map.UseServer || !_map.IsOnlineMap || cancel.IsCancellationRequested)
                return null;
            string url = TileUrl(_map.Url, x, y, zoom);
            LastTileInfo = url;
            using (var stream = new MemoryStream())
            {
                if (!await HelperWeb.DownloadFile(url, stream, ReportError, _vector) || stream.Length == 0)
                    return null;
                byte[] tile = stream.ToArray();
                if (_cache != null && _map.UseCache && !_cache.IsReadOnly)
                    _cache.SaveMapTile(zoom, x, y, tile);
                return tile;
            }
        }

        private bool ReportError(string a_message, eReportStatus a_status, int a_percent)
        {
            if (a_status == eReportStatus.Error)
            {
                LastError = a_message;
                _progress?.Invoke(a_message, a_status, a_percent);
            }
            return true;
        }

        /// <summary>
        /// The url of the tile: {x}, {y} and {z} of the template replaced.
        /// </summary>
        public static string TileUrl(string a_template, int a_x, int a_y, int a_zoom)
        {
            return a_template.Replace("{x}", a_x.ToString()).Replace("{y}", a_y.ToString()).Replace("{z}", a_zoom.ToString());
        }

        public void Dispose()
        {
        }
    }
}
