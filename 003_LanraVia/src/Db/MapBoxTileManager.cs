using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// The tiles of an MBTiles database (rows counted from the south).
    /// </summary>
    public class MapBoxTileManager : ITileLoader
    {
        private readonly SQLiteConnectionEx _conn;
        private readonly ReportProgressDelegate _progress;

        public MapBoxTileManager(SQLiteConnectionEx a_conn, ReportProgressDelegate a_progress)
        {
            _conn = a_conn;
            _progress = a_progress;
        }

        public string LastError { get; private set; }

        public string LastTileInfo { get; private set; }

        private class TileRow
        {
            public byte[] tile_data { get; set; }
        }

        public Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            int row = (1 << zoom) - 1 - y;
            LastTileInfo = zoom + "/" + x + "/" + row;
            try
            {
                var tile = _conn.QueryVec<TileRow>("SELECT tile_data FROM tiles WHERE zoom_level = ? AND tile_column = ? AND tile_row = ?", zoom, x, row).FirstOrDefault();
                return Task.FromResult(tile?.tile_data);
            }
            catch (SQLiteException ex)
            {
                LastError = ex.Message;
                _progress?.Invoke(ex.Message, eReportStatus.Error, 0);
                return Task.FromResult<byte[]>(null);
            }
        }

        public void Dispose()
        {
        }
    }
}
