using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// The tiles of a folder: the map's url is the folder, the tiles are its files z/x/y with an
    /// image extension; with the parameter "tms" the rows count from the south.
    /// </summary>
    public class LocalWebTileManager : ITileLoader
    {
        public const string cTms = "tms";

        private static readonly string[] _extensions = { ".png", ".jpg", ".jpeg", ".webp", ".pbf" };

        private readonly MapItem _map;

        public LocalWebTileManager(MapItem a_map)
        {
            _map = a_map;
        }

        public string LastError { get; private set; }

        public string LastTileInfo { get; private set; }

        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            if (_map?.Url == null)
                return null;
            int row = _map.Params == cTms ? (1 << zoom) - 1 - y : y;
            string name = Path.Combine(_map.Url, zoom.ToString(), x.ToString(), row.ToString());
            string file = _extensions.Select(e => name + e).FirstOrDefault(File.Exists);
            LastTileInfo = file ?? name;
            return file == null ? null : await File.ReadAllBytesAsync(file, cancel);
        }

        /// <summary>
        /// A map of the tiles of the folder (its levels are the folders named by numbers); null
        /// when it holds none. a_tms: the rows count from the south.
        /// </summary>
        public MapItem Import(string a_folder, bool a_tms)
        {
            var levels = Directory.GetDirectories(a_folder)
                .Select(d => int.TryParse(Path.GetFileName(d), out int z) ? z : -1)
                .Where(z => z >= 0).OrderBy(z => z).ToList();
            if (levels.Count == 0)
            {
                LastError = a_folder;
                return null;
            }
            return new MapItem
            {
                Name = Path.GetFileName(a_folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)),
                Url = a_folder,
                Params = a_tms ? cTms : "",
                MinZoomLevel = levels.First(),
                MaxZoomLevel = levels.Last(),
                AreaNorth = 85,
                AreaSouth = -85,
                AreaWest = -180,
                AreaEast = 180,
            };
        }

        public void Dispose()
        {
        }
    }
}
