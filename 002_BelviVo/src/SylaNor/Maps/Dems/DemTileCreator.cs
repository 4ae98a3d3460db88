/*
 * Produces shaded elevation map tiles for web tile coordinates, reading heights from a DEM reader
 * chosen by the map URL. SetMapInfo picks the main shader and an optional hillshade overlay from
 * the map settings. GetTile sizes a pixel grid, reuses or computes and stores the elevation grid
 * in a tile cache keyed by zoom, x and y, then shades it into bytes. Only the asynchronous path
 * works; the blocking call throws.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Qmv;
using Wj;
using LanraVia.Tiles;
using BelviVo;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace SylaNor.Maps.Dems
{
    /// <summary>
    /// This class generates shaded elevation tiles. The elevations of each tile are
    /// calculated from the DEM reader and kept in a tile cache for later use.
    /// </summary>
    class DemTileCreator : ITileLoader, IDisposable
    {
        public MapItem MapInfo { get; private set; }
        public ReportProgressDelegate ReportProgress { get; set; }
        public string LastError { get; private set; }
        public string LastTileInfo { get; private set; }

        ViewModel _sqlitecache = null;
        /// <summary>
        /// Created in the constructor and released by Dispose, so it must not be used after
        /// disposal.
        /// </summary>
        internal IDemReader _demReader = null;
        private ColorShader _shader;
        private ColorShader _hillShader;
        private bool _useElevsChache = false;

        public DemTileCreator(MapItem info, ReportProgressDelegate rpd)
        {

            ReportProgress = rpd;
            MapInfo = info;
            _demReader = DemTools.CreateDemReader(info.Url);
            // SetMapInfo runs after the reader exists and before the cache is opened, so the
            // shaders are set before any tile request.
            SetMapInfo(info, WhatsChanging.NoChanges);
            _useElevsChache = true;

            MapItem sqlcinfo = new MapItem { Name = info.Name + Wj.SJ0.Q903(130084) };
            sqlcinfo.Flags = 32768;
            // The elevation cache is a separate tile store named after the map, and it is cast to
            // ViewModel for its tile read and save methods.
            _sqlitecache = (ViewModel)QvxApp.DatabaseFactory.GetTileCache(sqlcinfo);
        }


        public void SetMapInfo(MapItem info, WhatsChanging what)
        {
            MapInfo = info;
            var shaderType = (ColorShader.ShaderType)info.Vecmapsettings.DemShaderType;
            _shader = ColorShader.GetShader(shaderType);
            // Keep a separate hillshade shader to overlay on other shader types, and none when
            // the main shader is hillshading itself.
            if (shaderType != ColorShader.ShaderType.Hillshading)
            {
                _hillShader = ColorShader.GetShader(ColorShader.ShaderType.Hillshading);
            }
            else
            {
                _hillShader = null;
            }
        }

        public void Dispose()
        {
            _demReader.Dispose();
        }

        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            byte[] tile = null;
            double pixHigh;
            double pixWide;

            var bb = new WebTile(zoom, x, y).ToArea();

            int maxPixels = 256;
            // Grid size starts at one pixel per DEM cell; for example, 1000 rows are halved to 500
            // and then 250, which is the first value not above 256.
            pixHigh = bb.Height / _demReader.RowHeight;
            pixWide = bb.Width / _demReader.ColumnWidth;
            while (pixWide > maxPixels || pixHigh > maxPixels)
            {
                pixWide /= 2;
                pixHigh /= 2;
            }
            // Degrees per pixel come from the halved counts, so one pixel may cover several DEM
            // cells.
            double stepx = bb.Width / pixWide;
            double stepy = bb.Height / pixHigh;

            // The box grows by one step on each side, and the counts grow by two to match.
            bb.ExpandDegree(stepx, stepy);
            pixWide += 2;
            pixHigh += 2;
            // A fractional part above one half adds a whole pixel and moves the east edge one
            // step; 250.7 becomes 251.7.
            if (pixWide - (int)pixWide > 0.5)
            {
                pixWide++;
                bb.East += stepx;
            }
            if (pixHigh - (int)pixHigh > 0.5)
            {
                pixHigh++;
                bb.South -= stepy;
            }

            float[] elevations = null;
            if (_useElevsChache)
            {
                // Cached elevations are stored as bytes and turned back into floats.
                var tileObj = _sqlitecache.GetMapTile(zoom, x, y);
                if (tileObj != null)
                {
                    elevations = tileObj.Tile.ToFloatArray();
                }
            }
            if (elevations == null)
            {
                // Boxes at level 9 or more use the plain calculation; coarser levels use the
                // Mercator variant.
                if (bb.Level >= 9)
                {
                    elevations = DemTools.CalcElevations(bb, pixWide, pixHigh, _demReader);
                }
                else
                {
                    elevations = DemTools.CalcElevationsMercator(bb, pixWide, pixHigh, _demReader);
                }
                if (_useElevsChache)
                {
                    // Storing the grid lets later requests for this tile skip the DEM reader.
                    _sqlitecache.SaveMapTile(zoom, x, y, elevations.ToByteArray());
                }
            }

            VecmapSettings vs = MapInfo.Vecmapsettings;
            ABj tile1 = _shader.CalculateShader(elevations, pixWide, pixHigh, bb, _demReader.NO_ELEVATION_VALUE, vs.HillShadeSunAngle, vs.HillShadeZFactor);
            if (tile1.Width == 0)
            {
                // A zero-width shader result means there is no tile to return.
                return null;
            }

            if (_hillShader != null)
            {
                // The hillshade is computed from the same elevations and box, then merged into the
                // main shading.
                ABj tile3 = _hillShader.CalculateShader(elevations, pixWide, pixHigh, bb, _demReader.NO_ELEVATION_VALUE, vs.HillShadeSunAngle, vs.HillShadeZFactor);
                tile1.S6P(128);
                tile1.dsz(tile3);
            }

            tile = tile1.A69(Wj.SJ0.Q903(450));

            return tile;
        }

        public byte[] GetTileBlocking(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            // Callers must use GetTile instead.
            throw new NotSupportedException();
        }
    }
}
