/*
 * Reads a raster map stored as a grid of tiled, palette-based map files sharing one directory and
 * extension, and draws it into map views. Init creates the tile caches, calls ReadMapFiles to
 * place each file in the allByoFiles grid by its coverage, then ReadTileInfo to take zoom levels
 * and tile sizes from the first file that opens. RenderTileAsync picks the zoom level nearest the
 * requested source rectangle and draws every covered tile it gets from GetTile. GetTile caches
 * decoded tiles and reads them through ByoOpenFile, ByoReadBildHeader and ByoReadBild, which seek,
 * optionally decrypt with Blowfish, unzip and apply the palette. File coverage is kept as JSON in
 * the tile cache under key (-1,-1,-1), and grid readers stay open until Dispose closes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Galtevio;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using LanraVia.Crypt.Blowfish;
using LanraVia.Crypt.Zip;
using SylaNor.Maps.Scene;
using Wj;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Holds the file grid, the per-level tile layout and the decoded-tile cache for one map. Init
    /// must run before RenderTileAsync, because rendering reads _tileInfo, cntMaps and allByoFiles.
    /// </summary>
    public class QbrMapReader : RasterMapSource, IDisposable
    {
        /// <summary>
        /// Tile layout of one zoom level, filled by ReadTileInfo and indexed from 1. iWidthPixels
        /// and iHeightPixels hold the number of tile columns and rows inside one file, not pixels.
        /// zoom is the reciprocal of the header zoom factor.
        /// </summary>
        internal struct tileinfo_def
        {
            internal int iWidthPixels, iHeightPixels;
            internal int iTileWidthPixels, iTileHeightPixels;
            internal int iWidthInTiles, iHeightInTiles;
            internal float zoom;
        }

        /// <summary>
        /// Coordinate series chosen in ReadMapFiles from the file name or header. The numeric
        /// values are not in declaration order.
        /// </summary>
        private enum qbrNameSerie_def
        {
            bctNone = 0,
            bctBayoFrance = 1,
            bctBayoCorse = 2,
            bctBayo100k = 10,
            bctQV_cz2 = 3,
            bctQV_cz5 = 4,
            bctQV_cz5neu = 7,
            bctQV_cz5neu_topo = 11,
            bctQV_cz100000 = 12,
            bctQV_cz_prag20000 = 13,
            bctQV_gb2 = 5,
            bctQV_gb5 = 6,
            bctQV_cantopo50 = 8,
            bctQV_cantopo250 = 9,
            bctQV = 99
        }

        /**
         * Reader fuer Bayo-Pro-Files
         **/
        public void FileGetInfo(string filename, MapItem item)
        {
            // Opens the file only long enough to read its header, and does not check ByoOpenFile's
            // result.
            var file = new byoFiles_def { Filename = filename };
            ByoOpenFile(ref file);
            file.close();

            // Key and info come from the header; they stay null if reading stopped before them.
            item.SetModuleId(file.FileHeader.sKey64);
            item.Info = file.FileHeader.sInfo256;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Grid cells include the empty border cells. close does nothing for cells whose reader
            // was never opened.
            var files = allByoFiles;
            var w1 = files.GetUpperBound(0);
            var h1 = files.GetUpperBound(1);
            for (int x = files.GetLowerBound(0); x <= w1; x++)
            {
                for (int y = files.GetLowerBound(1); y <= h1; y++)
                {
                    // file is a copy of the struct. close shuts the shared BinaryReader but nulls
                    // only the copy's field.
                    var file = files[x, y];
                    file.close();
                }
            }

            // Releases the decoded tiles; the database tile cache is closed only if one was
            // obtained.
            _qbrtileCache.Dispose();
            _imageCache?.Close();
        }

        public override void Init(IMarkEx mark, IMapControlQvx1 MapControl, ReportProgressDelegate reportProgress)
        {
            // The decoded-tile cache must exist before ReadMapFiles, because the cache is used
            // from there on through GetTile.
            _qbrtileCache = new ObjectCache<long, ABj>(500, "qbrtiles");

            var item = mark.Mark as MapItem;
            // Sets bit 32768 on the item flags before the tile cache is requested for this item.
            item.Flags = item.Flags | 32768;
            _imageCache = (ViewModel)QvxApp.DatabaseFactory.GetTileCache(item);

            // _imageCache must be set first, because ReadMapFiles loads and saves its coverage
            // through it. ReadTileInfo needs the grid and cntMaps that ReadMapFiles builds.
            ReadMapFiles((mark.Mark as MapItem).Url);
            ReadTileInfo();

            // Level 1 gives the tile size reported as the original tile pixel size.
            var w = _tileInfo[1].iTileWidthPixels;
            var h = _tileInfo[1].iTileHeightPixels;
            OriginalTilePixelSize = new Size(w, h);
            // calc 'virtual' mapsize in pixel, we need a power of 2...
            while (w < mInfo_Cli_map_w)
                w *= 2;
            // Doubles the tile size until it reaches the full map size. For example, tile width
            // 256 and map width 1500 go 256, 512, 1024, 2048.
            while (h < mInfo_Cli_map_h)
                h *= 2;
            BitmapSizePixel = new Rectangle(0, 0, w, h);

            // A zero replacement colour counts as unset, so a default is stored and enabled. The
            // settings are written back through the property after changing the local.
            if (item.Vecmapsettings.ReplaceColorTransparent == 0)
            {
                var vmsetting = item.Vecmapsettings;
                vmsetting.ReplaceColorTransparent = HelperX.Argb2Color(255, 255, 255, 230);
                vmsetting.DoReplaceColorTransparent = true;
                item.Vecmapsettings = vmsetting;
            }

            // Runs last, so the base sees BitmapSizePixel and OriginalTilePixelSize already set.
            base.Init(mark, MapControl, reportProgress);
        }

        /// <summary>
        /// get the tiles into mapview
        /// </summary>
        public override async Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics, FbB mainlayer, CancellationToken cancellationtoken)
        {
            if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            // choose the map level (one map can have several zoom levels)
            int tilelevel = 0;
            // Picks the level whose width in level-1 pixels (tile width times zoom factor) gives a
            // ratio nearest 1. With tile width 256, factors 1, 2, 4, scale 1 and a source width of
            // 500, the diffs are 0.95, 0.023 and 0.51, so level 2 wins.
            float bestDiff = float.MaxValue;
            float ownWidth = OriginalTilePixelSize.Width;
            float scale = ownWidth / _mainLayer.OriginalTilePixelSize.Width;
            for (int zl = 1; zl <= _cntZoomLevels; zl++)
            {
                float levelWidth = _tileInfo[1].iTileWidthPixels / _tileInfo[zl].zoom;
                float diff = Math.Abs(1f - _sourceRect.Width / levelWidth * scale);
                if (diff < bestDiff)
                {
                    bestDiff = diff;
                    tilelevel = zl;
                    // An exact match cannot be beaten, so the search stops there.
                    if (bestDiff == 0f)
                        break;
                }
            }

            // _lastZoom records the level, so the decoded-tile cache is disposed only when the
            // level changes, not on every render.
            if (tilelevel != _lastZoom)
            {
                _qbrtileCache.Dispose();
                _lastZoom = tilelevel;
            }

            var ct = _tileInfo[tilelevel];
            var rectMaps = new Rectangle();
            tile.Factor = ct.zoom;

            // Converts the source rectangle from level-1 pixels to tile indices of the chosen
            // level: pixel times zoom over tile width. For example, Left 3000, zoom 0.5 and tile
            // width 256 give 1500 / 256 = 5.86, which truncates to 5. Negative results are clamped
            // to 0.
            rectMaps.Left = (int)(_sourceRect.Left * ct.zoom / ct.iTileWidthPixels);
            if (rectMaps.Left < 0)
                rectMaps.Left = 0;
            rectMaps.Top = (int)(_sourceRect.Top * ct.zoom / ct.iTileHeightPixels);
            if (rectMaps.Top < 0)
                rectMaps.Top = 0;

            rectMaps.Right = (int)((_sourceRect.Left + _sourceRect.Width) * ct.zoom / ct.iTileWidthPixels);
            // The right edge is clamped to the last tile column of the whole grid.
            if (rectMaps.Right >= ct.iWidthInTiles)
                rectMaps.Right = ct.iWidthInTiles - 1;
            // The loops stop before Right, so equal edges would draw nothing. Bumping Right keeps
            // at least one column; Bottom below does the same for rows.
            if (rectMaps.Right == rectMaps.Left)
                rectMaps.Right++;
            rectMaps.Bottom = (int)((_sourceRect.Top + _sourceRect.Height) * ct.zoom / ct.iTileHeightPixels);
            if (rectMaps.Bottom >= ct.iHeightInTiles)
                rectMaps.Bottom = ct.iHeightInTiles - 1;
            if (rectMaps.Bottom == rectMaps.Top)
                rectMaps.Bottom++;

            // The loop bounds add extra and are re-read on each pass, so setting it to 1 inside
            // the loop extends both loops by one column or row.
            int extra = 0;
            // With reprojection, tiles are assembled in a separate bitmap of the output size and
            // drawn later by DrawImage. Without it, they go straight into the output image.
            var target = _needReproject ? new ABj(graphics.Width, graphics.Height) : (ABj)graphics.Image;

            // A stored image for this view tile skips all file reading.
            var mapTile = _imageCache?.GetMapTile(tile);
            if (mapTile != null)
            {
                target.gso(new ABj(mapTile.Tile));
            }
            else
            {
                for (int mapidx = rectMaps.Left; mapidx < rectMaps.Right + extra; mapidx++)
                {
                    for (int mapidy = rectMaps.Top; mapidy < rectMaps.Bottom + extra; mapidy++)
                    {
                        // Checked before each tile. A cancelled render returns false with the
                        // image only partly drawn.
                        if (cancellationtoken.IsCancellationRequested)
                            return false;

                        float X2 = 0f;
                        float Y2 = 0f;
                        var pBmp = GetTile(mapidx, mapidy, tilelevel);
                        if (pBmp != null)
                        {
                            // Tile origin back in level-1 pixels: index times tile size over zoom.
                            // For example, index 5, width 256 and zoom 0.5 give 2560.
                            float CntColumns = mapidx * ct.iTileWidthPixels / ct.zoom;
                            float CntRows = mapidy * ct.iTileHeightPixels / ct.zoom;

                            // Maps level-1 pixels to output pixels relative to the source
                            // rectangle. X2 and Y2 are the far corner, one tile size further.
                            float X = (CntColumns - _sourceRect.Left) / _sourceRect.Width * graphics.Width;
                            float Y = (CntRows - _sourceRect.Top) / _sourceRect.Height * graphics.Height;
                            X2 = (CntColumns + ct.iTileWidthPixels / ct.zoom - _sourceRect.Left) / _sourceRect.Width * graphics.Width;
                            Y2 = (CntRows + ct.iTileHeightPixels / ct.zoom - _sourceRect.Top) / _sourceRect.Height * graphics.Height;

                            var rrSource = new RectangleF(new PointF(X, Y), new PointF(X2, Y2));
                            target.MsN(pBmp, rrSource);
                        }

                        // one more row / column, if the view is not covered yet
                        if ((X2 < graphics.Width || Y2 < graphics.Height) && extra == 0)
                            extra = 1;
                    }
                }

                // Stores the assembled bitmap as PNG only for levels above 3, and only when the
                // internal-caches debug setting is on.
                if (tilelevel > 3 && QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                    _imageCache?.SaveMapTile(tile, g1i.AsPngBgra(target.l6a(), 3));
            }

            // Only the reprojecting path needs this extra draw, since otherwise the tiles are
            // already in graphics.Image.
            if (_needReproject)
                DrawImage(tile, graphics, (RectangleF)_sourceRect, target);

            // Debug text: source left and top, chosen level, source width, and whether an extra
            // row or column was used.
            var strdebug = string.Concat(new[]
            {
                _sourceRect.Left.ToString(), ",", _sourceRect.Top.ToString(), ", ", tilelevel.ToString(), ", ",
                _sourceRect.Width.ToString(), ", ", extra.ToString()
            });
            DebugInfoLayer.RenderEqualizer(OriginalTilePixelSize.Width, strdebug, graphics.Image);

            return true;
        }

        /// <summary>
        /// One cell of the file grid. As a struct, it keeps an opened reader only when handled by
        /// ref, as in GetTile. Copies share the BinaryReader object.
        /// </summary>
        private struct byoFiles_def
        {
            // Filestream+header
            internal byoHeaderFile_def FileHeader;
            internal BinaryReader binReader;
            internal string Filename;
            internal string password;
            internal bool marked;

            /// <summary>
            /// Safe to call more than once; the reader field of this copy is nulled after closing.
            /// </summary>
            internal void close()
            {
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
            }
        }

        /// <summary>
        /// File header fields, in the order ByoOpenFile reads them: signature, flags, level count,
        /// 8 zoom factors, 8 start positions, 27 ints, a 64-char key and 256 chars of info. Array
        /// index 0 is never read from the file. ReadMapFiles and ReadTileInfo use lDumm2 slots 1
        /// and 3 to 8.
        /// </summary>
        private struct byoHeaderFile_def
        {
            internal string sBayo;
            internal int lFlags;
            internal int lCntBilder;
            internal int[] lBildZoomFactor;
            internal int[] lBildStartposition;
            internal int[] lDumm2;
            internal string sKey64;
            internal string sInfo256;

            /// <summary>
            /// Must run before reading, because the loops fill indices 1 to Length-1 of these
            /// arrays.
            /// </summary>
            internal void Init()
            {
                lBildZoomFactor = new int[9];
                lBildStartposition = new int[9];
                lDumm2 = new int[28];
            }
        }

        /// <summary>
        /// Header of one zoom-level block. The file order is byte count, 3 ints, tile width, tile
        /// height, tile count, then 256 RGB triples; this differs from the declaration order.
        /// </summary>
        private struct byoHeaderBild_def
        {
            internal int lTileWidth;
            internal int lTileHeight;
            internal int lcntTiles;
            internal int lCntBytes;
            internal int[] ldumm3;
            internal byte[] palette3x256;

            internal void Init()
            {
                ldumm3 = new int[3];
                palette3x256 = new byte[768];
            }
        }

        /// <summary>
        /// Decoded tiles keyed by GetTile's packed level and position.
        /// </summary>
        private ObjectCache<long, ABj> _qbrtileCache;
        private ViewModel _imageCache;   // Bilder aus der MapCache DB holen.
        /// <summary>
        /// Level drawn by the last render; a change disposes _qbrtileCache.
        /// </summary>
        private int _lastZoom;
        /// <summary>
        /// Both crypt flags are overwritten by every ByoOpenFile call, so they reflect the last
        /// file opened.
        /// </summary>
        private bool _isCrypt;
        private bool _isCryptExtra;
        Point size_one_map, cntMaps;     // width / height of one map file
        string mapname;
        LocationArea amapall, amapallprev;    // max.extend of all maps
        qbrNameSerie_def CoordType;    // Type of CoordinateSystem
        /// <summary>
        /// Indexed from 1 in both directions with a spare border. Cells without a file have an
        /// empty Filename.
        /// </summary>
        byoFiles_def[,] allByoFiles;
        bool mCheckAllArticlenos;
        private long mInfo_lFileSizeKB;
        private string mInfo_Copyright;
        /// <summary>
        /// Full map size at level 1 in pixels, computed in ReadTileInfo and used by Init for the
        /// virtual bitmap size.
        /// </summary>
        private int mInfo_Cli_map_w;
        private int mInfo_Cli_map_h;
        private int _cntZoomLevels;
        /// <summary>
        /// Indexed 1 to _cntZoomLevels; entry 0 stays zero.
        /// </summary>
        private tileinfo_def[] _tileInfo;

        /// <summary>
        /// read all map files in the directory of the given file
        /// </summary>
        /// <param name="byofile"></param>
        /// <returns></returns>
        bool ReadMapFiles(string byofile)
        {
            // cached stays null until the coverage cache has been consulted after the first file.
            int idx = 0, idy = 0, i = 0;
            bool? cached = null;

            // All files with the same extension in the given file's directory form one map. The
            // given file is only used for its path and extension.
            var path = Path.GetDirectoryName(byofile);
            var extension = Path.GetExtension(byofile);
            amapall = new LocationArea();
            mCheckAllArticlenos = true;

            try
            {
                var prefix = "";
                var islist = Directory.GetFiles(path, prefix + "*" + extension, SearchOption.TopDirectoryOnly).ToList();
                int anzFile = islist.Count;

                CoordType = qbrNameSerie_def.bctNone;
                // One coverage area per file, in directory listing order; islist and amap share
                // the index.
                LocationArea[] amap = new LocationArea[anzFile];
                for (i = 0; i < anzFile; i++)
                {
                    amap[i] = new LocationArea();
                    var filename = Path.GetFileNameWithoutExtension(islist[i]);
                    // Reset for each file. If no branch sets it, the file's area stays as
                    // constructed and is not joined into amapall.
                    mapname = "";

                    // Name-based placement runs only when the extension equals the second value.
                    // For any other extension no file gets a map name.
                    if (extension != ".ext-a" && extension == ".ext-b")
                    {
                        if (filename.StartsWith("prefix-a"))
                        {
                            CoordType = qbrNameSerie_def.bctQV_cz2;
                            mapname = "Map.Series.A";
                            size_one_map.X = 60000;
                            size_one_map.Y = 60000;
                            // West and south are read as 7-character numbers at fixed offsets in
                            // the name.
                            var byo_X = filename.Substring(13, 7);
                            amap[i].West = double.Parse(byo_X);
                            var byo_Y = filename.Substring(5, 7);
                            amap[i].South = double.Parse(byo_Y);
                        }
                        else if (filename.StartsWith("prefix-b"))
                        {
                            CoordType = qbrNameSerie_def.bctQV_cz5;
                            mapname = "Map.Series.B";
                            size_one_map.X = 28000;
                            size_one_map.Y = 28000;
                            var byo_X = filename.Substring(13, 7);
                            amap[i].West = double.Parse(byo_X);
                            var byo_Y = filename.Substring(5, 7);
                            amap[i].South = double.Parse(byo_Y);
                        }
                        else if (filename.StartsWith("prefix-c") || filename.StartsWith("prefix-d"))
                        {
                            CoordType = filename.StartsWith("prefix-c") ? qbrNameSerie_def.bctQV_cz5neu : qbrNameSerie_def.bctQV_cz5neu_topo;
                            mapname = CoordType == qbrNameSerie_def.bctQV_cz5neu_topo ? "Cz.Topo25neu" : "Cz.Topo25";
                            size_one_map.X = 30000;
                            size_one_map.Y = 30000;
                            // Two-digit sheet numbers scaled by size. For example, x "10" gives 10
                            // / 5 * 30000 + 3.29e6 = 3 350 000, and y "05" gives 5.66e6 - (1 + 1)
                            // * 30000 = 5 600 000.
                            var byo_X = filename.Substring(6, 2);
                            amap[i].West = double.Parse(byo_X) / 5.0 * size_one_map.X + 3.29e+06;
                            var byo_Y = filename.Substring(9, 2);
                            amap[i].South = 5.66e+06 - (double.Parse(byo_Y) / 5.0 + 1.0) * size_one_map.Y;
                        }
                        else if (filename.StartsWith("prefix-e"))
                        {
                            CoordType = qbrNameSerie_def.bctQV_cz100000;
                            mapname = "Map.Series.C";
                            size_one_map.X = 75000;
                            size_one_map.Y = 75000;
                            var byo_X = filename.Substring(7, 2);
                            amap[i].West = double.Parse(byo_X) / 5.0 * size_one_map.X + 3.280115e+06;
                            var byo_Y = filename.Substring(10, 2);
                            amap[i].South = 5.669976e+06 - (double.Parse(byo_Y) / 5.0 + 1.0) * size_one_map.Y;
                        }
                        else if (filename.StartsWith("prefix-f"))
                        {
                            CoordType = qbrNameSerie_def.bctQV_cz_prag20000;
                            mapname = "Map.Series.D";
                            size_one_map.X = 10000;
                            size_one_map.Y = 10000;
                            var byo_X = filename.Substring(7, 2);
                            amap[i].West = double.Parse(byo_X) / 5.0 * size_one_map.X + 3.440141e+06;
                            var byo_Y = filename.Substring(10, 2);
                            amap[i].South = 5.561007e+06 - (double.Parse(byo_Y) / 5.0 + 1.0) * size_one_map.Y;
                        }
                        else if (filename.StartsWith("prefix-g"))
                        {
                            CoordType = qbrNameSerie_def.bctQV_gb5;
                            mapname = "Map.Series.E";
                            size_one_map.X = 20000;
                            size_one_map.Y = 20000;
                            var byo_X = filename.Substring(10, 6);
                            amap[i].West = double.Parse(byo_X);
                            var byo_Y = filename.Substring(17, 6);
                            amap[i].South = double.Parse(byo_Y);
                        }
                        else
                        {
                            // position and size from the file header
                            var file = new byoFiles_def();
                            file.Filename = islist[i];
                            ByoOpenFile(ref file);
                            AddCopyright(file.FileHeader.sInfo256);
                            AddModuleIdOnce(file.FileHeader.sKey64);
                            file.close();

                            // lDumm2[1] selects how the header gives position and extent.
                            switch (file.FileHeader.lDumm2[1])
                            {
                                // These values mean one map without coordinates: origin 0 and
                                // extent 1, named after the first listed file.
                                case 0:
                                case 1024:
                                    CoordType = qbrNameSerie_def.bctNone;
                                    mapname = Path.GetFileNameWithoutExtension(islist[0]);
                                    size_one_map.X = 1;
                                    size_one_map.Y = 1;
                                    amap[i].West = 0d;
                                    amap[i].South = 0d;
                                    break;

                                case 5:
                                    // Origin comes from header slots 4 (west) and 3 (south), with
                                    // a fixed extent per series.
                                    CoordType = qbrNameSerie_def.bctQV_cantopo50;
                                    mapname = "Canada/TOPO/50K";
                                    size_one_map.X = 120;
                                    size_one_map.Y = 60;
                                    amap[i].West = file.FileHeader.lDumm2[4];
                                    amap[i].South = file.FileHeader.lDumm2[3];
                                    break;

                                case 6:
                                    CoordType = qbrNameSerie_def.bctQV_cantopo250;
                                    mapname = "Canada/TOPO/250K";
                                    size_one_map.X = 480;
                                    size_one_map.Y = 240;
                                    amap[i].West = file.FileHeader.lDumm2[4];
                                    amap[i].South = file.FileHeader.lDumm2[3];
                                    break;

                                case 99:
                                case 1123:
                                    {
                                        // Series name from the first four characters of the first
                                        // listed file. West comes from name characters 4 to 7 and
                                        // south from 8 to 11, on a unit grid.
                                        CoordType = qbrNameSerie_def.bctQV;
                                        mapname = Path.GetFileNameWithoutExtension(islist[0]).Substring(0, 4);
                                        size_one_map.X = 1;
                                        size_one_map.Y = 1;
                                        var byo_X = filename.Substring(4, 4);
                                        amap[i].West = double.Parse(byo_X);
                                        var byo_Y = filename.Substring(8, 4);
                                        amap[i].South = double.Parse(byo_Y);
                                        mCheckAllArticlenos = false;

                                        var series = mapname;
                                        if (series == "series-a")
                                        {
                                            // This series counts rows the other way, so south
                                            // becomes 11 minus the number.
                                            amap[i].South = 11d - double.Parse(byo_Y);
                                            mInfo_Copyright = "copyright-a";
                                            AddModuleIdOnce("module-a1");
                                        }
                                        else if (series == "series-b")
                                        {
                                            mInfo_Copyright = "copyright-b";
                                            AddModuleIdOnce("module-b1");
                                            AddModuleIdOnce("module-b2");
                                            AddModuleIdOnce("module-b3");
                                            AddModuleIdOnce("module-b4");
                                            AddModuleIdOnce("module-b5");
                                            AddModuleIdOnce("module-b6");
                                            AddModuleIdOnce("module-b7");
                                        }
                                    }
                                    break;

                                case 100:
                                case 1124:
                                    // Origin and extent all come from header slots 3, 4, 7 and 8.
                                    amap[i].South = file.FileHeader.lDumm2[3];
                                    amap[i].West = file.FileHeader.lDumm2[4];
                                    size_one_map.X = file.FileHeader.lDumm2[7];
                                    size_one_map.Y = file.FileHeader.lDumm2[8];
                                    CoordType = qbrNameSerie_def.bctQV;
                                    mapname = Path.GetFileNameWithoutExtension(islist[0]);
                                    mCheckAllArticlenos = false;
                                    break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(mapname))
                    {
                        // East and North are derived from origin plus one file's extent, and each
                        // named file widens amapall.
                        amap[i].East = amap[i].West + size_one_map.X;
                        amap[i].North = amap[i].South + size_one_map.Y;
                        amapall.Join(amap[i]);
                    }

                    // Consulted once, after the first file. On a hit, the loop stops and amap and
                    // amapall are replaced by the cached arrays, skipping the name and header
                    // parsing of the remaining files.
                    if (!cached.HasValue)
                    {
                        cached = LoadCachedCoverage(anzFile, ref amap, ref amapall);
                        if (cached.Value)
                            break;
                    }
                }

                // Rows Cols
                cntMaps.X = RoundToInt((amapall.East - amapall.West) / size_one_map.X);
                // The number of files across and down is the total extent over one file's extent,
                // rounded. For example, west 3 290 000, east 3 410 000 and size 30000 give 4.
                cntMaps.Y = RoundToInt((amapall.North - amapall.South) / size_one_map.Y);
                // When both counts round to zero, as with no placed files, a 1×1 grid is used.
                if (cntMaps.X == 0 && cntMaps.Y == 0)
                {
                    cntMaps.X = 1;
                    cntMaps.Y = 1;
                }

                // Plus 2 leaves room for 1-based indices and a border cell on each side.
                allByoFiles = new byoFiles_def[cntMaps.X + 2, cntMaps.Y + 2];
                for (i = 0; i <= anzFile - 1; i++)
                {
                    if (!amap[i].IsDef)
                        continue;

                    // Column counts east from the west edge; row counts down from the north edge,
                    // so row 1 is the northernmost. For example, west 3 350 000, all-west 3 290
                    // 000 and size 30000 give column 3.
                    idx = RoundToInt((amap[i].West - amapall.West) / size_one_map.X + 1d);
                    idy = RoundToInt((amapall.North - amap[i].North) / size_one_map.Y + 1d);

                    // Only names are stored; readers are opened lazily by GetTile.
                    allByoFiles[idx, idy].Filename = islist[i];
                }

                // With no matching files the loop never sets cached, so reading Value throws and
                // the catch returns false.
                if (!cached.Value)
                    SaveCachedCoverage(anzFile, amap, amapall);

                return true;
            }
            catch (Exception)
            {
                // Any parse, substring or IO error ends with false; Init does not check the
                // result.
                return false;
            }
        }

        /// <summary>
        /// take the coverage of all map files from the tile cache
        /// </summary>
        private bool LoadCachedCoverage(int count, ref LocationArea[] amap, ref LocationArea allmaps)
        {
            try
            {
                // The key (-1,-1,-1) is reserved for the coverage record, apart from real tile
                // positions.
                var mapTile = _imageCache?.GetMapTile(-1, -1, -1);
                var data = mapTile?.Tile;
                if (data == null)
                    return false;

                var cached = HelperX.DeserialiseJsonString<Qbh>(data.ByteArrayToString(), false);
                if (cached == null)
                    return false;

                // An entry for a different file count is ignored, so adding or removing files
                // forces the coverage to be rebuilt.
                if (cached.amap?.Length != count)
                    return false;

                amap = cached.amap;
                allmaps = cached.amapall;
                // Module ids are restored as well, because the header branch that collects them is
                // skipped on a hit.
                ModuleIds = cached.moduleids;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// store the coverage of all map files in the tile cache
        /// </summary>
        private void SaveCachedCoverage(int count, LocationArea[] amap, LocationArea allmaps)
        {
            try
            {
                // Without a tile cache nothing is stored, and any serialisation or storage error
                // is swallowed.
                if (_imageCache != null)
                {
                    var s = new Qbh();
                    s.amap = amap;
                    s.amapall = allmaps;
                    s.moduleids = ModuleIds;
                    var data = HelperX.SerialiseJsonString<Qbh>(s, true, Formatting.Indented, DefaultValueHandling.Ignore).ToByteArray();
                    _imageCache.SaveMapTile(-1, -1, -1, data);
                }
            }
            catch (Exception)
            {
            }
        }

        private int RoundToInt(double value)
        {
            // Math.Round uses round-half-to-even by default: 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(value, 0);
        }

        private void AddModuleIdOnce(string id)
        {
            // Empty ids are ignored and the list is created on first use, so ModuleIds never holds
            // duplicates.
            if (string.IsNullOrEmpty(id))
                return;

            if (ModuleIds == null)
                ModuleIds = new List<string>();

            if (!ModuleIds.Contains(id))
                ModuleIds.Add(id);
        }

        private void AddCopyright(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // The first text is taken as is. Later texts are appended with ", " unless already
            // contained as a substring.
            if (string.IsNullOrEmpty(Copyright))
            {
                Copyright = text;
                return;
            }

            if (Copyright.Contains(text))
                return;

            Copyright = Copyright + ", " + text;
        }

        /// <summary>
        /// BayoPro-File lesen
        ///  - BayoPro-File-Header lesen (Fingerprint bzw. Header)
        ///  - Informationsblöcke lesen
        /// </summary>
        bool ByoOpenFile(ref byoFiles_def file)
        {
            // Empty grid cells have no file name.
            if (string.IsNullOrEmpty(file.Filename))
                return false;

            // An already open reader is kept and its header is not read again.
            if (file.binReader != null)
                return true;

            bool isBayo = false;
            try
            {
                // Encoding.Default decides how ReadChars turns header bytes into characters.
                file.binReader = new BinaryReader(File.Open(file.Filename, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default);

                file.FileHeader.Init();
                file.FileHeader.sBayo = new string(file.binReader.ReadChars(4)).Trim();
                // The result is true only for the two signatures, but the rest of the header is
                // read either way.
                isBayo = file.FileHeader.sBayo == "SIG-A" | file.FileHeader.sBayo == "SIG-B";

                file.FileHeader.lFlags = file.binReader.ReadInt32();    // Flags (Bit 0 Kompression ; Bit 1 = Verschlüsselung ; Bit 11 = Extraverschlüsselung)
                file.FileHeader.lCntBilder = file.binReader.ReadInt32();    // Anzahl Zoomstufen

                // Zoom-Factoren
                for (int i = 1; i <= file.FileHeader.lBildZoomFactor.Length - 1; i++)
                {
                    // Fills slots 1 to 8; slot 0 stays 0.
                    file.FileHeader.lBildZoomFactor[i] = file.binReader.ReadInt32();    // Zoom-Factor
                }
                // Startpositionen der Zoomstufenblöcke
                for (int i = 1; i <= file.FileHeader.lBildStartposition.Length - 1; i++)
                {
                    file.FileHeader.lBildStartposition[i] = file.binReader.ReadInt32();   // Startposition im File
                }
                // Dummyfelder
                for (int i = 1; i <= file.FileHeader.lDumm2.Length - 1; i++)
                {
                    // Fills slots 1 to 27.
                    file.FileHeader.lDumm2[i] = file.binReader.ReadInt32();    // DummyInts
                }

                _isCrypt = HelperX.IsFlagSet(file.FileHeader.lFlags, 2);
                _isCryptExtra = HelperX.IsFlagSet(file.FileHeader.lFlags, 0x0800);

                // The password is the lower-cased file name with its extension.
                if (_isCrypt || _isCryptExtra)
                    file.password = Path.GetFileName(file.Filename).ToLower();

                // Key und zugehörige Info (z.B. Copyright-Hinweis)
                if (_isCryptExtra)
                {
                    // With extra encryption, 64 bytes are decrypted and must split on '#' into
                    // exactly two parts, or an exception is thrown. The first part is the key, and
                    // the next 256 bytes are decrypted as the info text.
                    var _a1 = new BlowfishECB(file.password.ToByteArray());
                    var ss = ReadText(_a1, file.binReader, 64).Split('#');
                    if (ss.Length != 2)
                        throw new Exception("virus?");

                    file.FileHeader.sKey64 = ss[0];
                    file.FileHeader.sInfo256 = ReadText(_a1, file.binReader, 256);
                }
                else
                {
                    // Plain headers are trimmed of nulls and spaces.
                    file.FileHeader.sKey64 = new string(file.binReader.ReadChars(64)).Trim('\0', ' ');
                    file.FileHeader.sInfo256 = new string(file.binReader.ReadChars(256)).Trim('\0', ' ');
                }
            }
            catch (Exception)
            {
                // Any read error, including a short file or a bad key block, yields false.
                isBayo = false;
            }

            return isBayo;
        }

        /// <summary>
        /// BayoPro-File-Block für ein Zoomlevel lesen
        /// </summary>
        /// <param name="binReader"></param>
        /// <param name="iPos"></param>
        /// <returns></returns>
        byoHeaderBild_def ByoReadBildHeader(BinaryReader binReader, int iPos)
        {
            // Init allocates the arrays first, so a partly read header still has them.
            byoHeaderBild_def rv = new byoHeaderBild_def();
            rv.Init();
            try
            {
                // Seeks to the level block start taken from the file header.
                binReader.BaseStream.Position = iPos;

                rv.lCntBytes = binReader.ReadInt32();
                for (int i = 0; i <= rv.ldumm3.Length - 1; i++)
                {
                    rv.ldumm3[i] = binReader.ReadInt32();
                }
                rv.lTileWidth = binReader.ReadInt32();
                rv.lTileHeight = binReader.ReadInt32();
                rv.lcntTiles = binReader.ReadInt32();
                rv.palette3x256 = binReader.ReadBytes(768);      // 256 * 3 farben
            }
            catch (Exception)
            {
            }

            // On success the stream sits right after the palette, where ByoReadBild expects the
            // tile size table. A read error leaves the remaining fields zero and is swallowed.
            return rv;
        }

        string ReadText(BlowfishECB ff, BinaryReader binReader, int strLen)
        {
            // Trailing space bytes are counted off, all bytes are decrypted, and only the first i
            // bytes are decoded. For example, 64 bytes ending in 4 spaces decode 60 bytes.
            var bb2 = binReader.ReadBytes(strLen);
            int i = strLen;
            while (bb2[i - 1] == 32)
            {
                i--;
            }

            var bb1 = ff.Decrypt_ECB(bb2);
            // Decoded as UTF-7, then trailing null characters are removed.
            var rv = new UTF7Encoding().GetString(bb1, 0, i);

            while (rv.EndsWith("\0"))
                rv = rv.Substring(0, rv.Length - 1);

            return rv;
        }

        /// <summary>
        /// read the zoom levels and tile sizes from the first readable file
        /// </summary>
        /// <returns></returns>
        bool ReadTileInfo()
        {
            int l1 = 0;
            int c1 = 0;

            try
            {
                // Works on a copy of each cell, so the reader opened here does not stay in the
                // grid.
                var files = allByoFiles;
                var upperX = files.GetUpperBound(0);
                var upperY = files.GetUpperBound(1);
                for (int x = files.GetLowerBound(0); x <= upperX; x++)
                {
                    for (int y = files.GetLowerBound(1); y <= upperY; y++)
                    {
                        var allbyo_files = files[x, y];
                        // Cells without a file or with an unreadable header are skipped.
                        if (!ByoOpenFile(ref allbyo_files))
                            continue;

                        // Clamped to 0..8, the number of start position slots.
                        _cntZoomLevels = Math.Max(0, Math.Min(allbyo_files.FileHeader.lCntBilder, allbyo_files.FileHeader.lBildStartposition.Length - 1));
                        _tileInfo = new tileinfo_def[_cntZoomLevels + 2];

                        for (int i = 1; i <= _cntZoomLevels; i++)
                        {
                            // Levels without a start position keep zeroed entries.
                            if (allbyo_files.FileHeader.lBildStartposition[i] == 0)
                                continue;

                            // For example, factor 4 gives zoom 0.25.
                            _tileInfo[i].zoom = 1f / allbyo_files.FileHeader.lBildZoomFactor[i];

                            // Zoomstufenblock in den Speicher holen
                            var byoheader = ByoReadBildHeader(allbyo_files.binReader, allbyo_files.FileHeader.lBildStartposition[i]);

                            // Tiles per file: header slot 5 over tile width, using integer
                            // division, times zoom. For example, 2048 / 256 = 8 times 0.5 gives 4.
                            l1 = RoundToInt(allbyo_files.FileHeader.lDumm2[5] / byoheader.lTileWidth * _tileInfo[i].zoom);
                            c1 = RoundToInt(allbyo_files.FileHeader.lDumm2[6] / byoheader.lTileHeight * _tileInfo[i].zoom);

                            // If columns times rows does not match the block's tile count, a
                            // square layout is assumed; for example, 16 tiles give 4×4.
                            if (l1 * c1 != byoheader.lcntTiles)
                            {
                                l1 = (int)Math.Sqrt(byoheader.lcntTiles);
                                c1 = l1;
                            }

                            _tileInfo[i].iTileWidthPixels = byoheader.lTileWidth;
                            _tileInfo[i].iTileHeightPixels = byoheader.lTileHeight;
                            // Tiles per grid row: files across times tiles per file.
                            _tileInfo[i].iWidthInTiles = cntMaps.X * l1;      // colums per file * cntFiles = colums per line
                            _tileInfo[i].iHeightInTiles = cntMaps.Y * c1;
                            _tileInfo[i].iWidthPixels = l1;
                            _tileInfo[i].iHeightPixels = c1;
                        }

                        // Map size at level 1: tiles times tile size over zoom.
                        mInfo_Cli_map_w = RoundToInt(_tileInfo[1].iWidthInTiles * _tileInfo[1].iTileWidthPixels / _tileInfo[1].zoom);
                        mInfo_Cli_map_h = RoundToInt(_tileInfo[1].iHeightInTiles * _tileInfo[1].iTileHeightPixels / _tileInfo[1].zoom);

                        allbyo_files.close();
                        // The first readable file's layout is used for the whole grid.
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Tile zusammensetzen
        /// </summary>
        ABj GetTile(int map_x, int map_y, int tilelevel)
        {
            // cache
            long cache_key = tilelevel + ((long)map_x << 4) + ((long)map_y << 32);
            // Key packs level, x shifted by 4 and y shifted by 32. For example, level 2, x 5, y 3
            // give 2 + 80 + 3·2^32.
            if (_qbrtileCache.ContainsKey(cache_key))
            {
                return _qbrtileCache.GetItem(cache_key);    // already stored in cache
            }

            // Tiles per file at this level; zero when the level was skipped in ReadTileInfo.
            int cols = _tileInfo[tilelevel].iWidthPixels;
            int rows = _tileInfo[tilelevel].iHeightPixels;
            // Without a layout no file is read, and the result is just the cache lookup.
            if (cols <= 0 || rows <= 0)
                return _qbrtileCache.GetItem(cache_key);

            // File position in the 1-based grid and tile position inside that file. For example,
            // with 4 columns, map_x 9 gives file column 3 and tile column 1.
            int map_col_idx = map_x / cols + 1;   // row, col in allByoFiles
            int map_row_idx = map_y / rows + 1;
            int tile_col = map_x % cols;
            int tile_row = map_y % rows;
            // Tiles inside a file are numbered from 1, bottom row first. With 4 rows and 4
            // columns, tile_row 0 and tile_col 1 give (4 - 0 - 1) * 4 + 1 + 1 = 14.
            int tileIndex = (rows - tile_row - 1) * cols + tile_col + 1;

            if (map_col_idx < 0)
                return _qbrtileCache.GetItem(cache_key);
            if (map_row_idx < 0)
                return _qbrtileCache.GetItem(cache_key);
            if (map_col_idx > cntMaps.X)
                return _qbrtileCache.GetItem(cache_key);
            if (map_row_idx > cntMaps.Y)
                return _qbrtileCache.GetItem(cache_key);

            // Opened by ref, so the reader stays in the grid cell for later tiles until Dispose.
            if (!ByoOpenFile(ref allByoFiles[map_col_idx, map_row_idx]))
                return _qbrtileCache.GetItem(cache_key);

            // Read on every miss; it leaves the stream at the tile size table for ByoReadBild.
            var header = ByoReadBildHeader(allByoFiles[map_col_idx, map_row_idx].binReader,
                allByoFiles[map_col_idx, map_row_idx].FileHeader.lBildStartposition[tilelevel]);
            var pBmp = ByoReadBild(header, allByoFiles[map_col_idx, map_row_idx], tileIndex);

            // Stored even when null, so a failed tile is cached too.
            _qbrtileCache.AddItem(cache_key, pBmp);

            return _qbrtileCache.GetItem(cache_key);
        }

        /// <summary>
        // BayoPro-File lesen -> Bitmap
        /// </summary>
        private ABj ByoReadBild(byoHeaderBild_def principalheader, byoFiles_def file, int TileIndex)
        {
            var stream = file.binReader.BaseStream;
            // Rejects a missing tile table, a table longer than the rest of the stream, and a tile
            // index outside 1..lcntTiles.
            if (principalheader.lcntTiles <= 0 || (long)principalheader.lcntTiles * 4 > stream.Length - stream.Position)
                return null;
            if (TileIndex < 1 || TileIndex > principalheader.lcntTiles)
                return null;

            int[] bildlist = new int[principalheader.lcntTiles + 2];

            // sizes of the single tiles
            var rd = file.binReader.ReadBytes(principalheader.lcntTiles * 4);
            if (rd.Length < principalheader.lcntTiles * 4)
                return null;
            var flags = file.FileHeader.lFlags;
            // Tile sizes are decoded only when flags are nonzero; otherwise they stay 0.
            if (flags != 0)
            {
                for (int i = 0; i <= principalheader.lcntTiles - 1; i++)
                    bildlist[i] = BitConverter.ToInt32(rd, i * 4);
            }

            // go to position
            if (TileIndex > 1)
            {
                // Skips the bytes of the earlier tiles, counted from the end of the size table.
                // For example, sizes 100, 200, 150 and TileIndex 3 give a seek of 300.
                long TilesizeSum = 0;
                for (int i = 0; i <= TileIndex - 2; i++)
                {
                    if (bildlist[i] < 0)
                        return null;
                    TilesizeSum += bildlist[i];
                }

                file.binReader.BaseStream.Seek(TilesizeSum, SeekOrigin.Current);
            }

            // Flags below 1024 yield no image.
            if (flags < 1024)
                return null;

            // This tile's byte count must fit in what is left of the stream.
            var tileSize = bildlist[TileIndex - 1];
            if (tileSize < 0 || tileSize > stream.Length - stream.Position)
                return null;

            var data = file.binReader.ReadBytes(tileSize);

            // Flag bit value 2 means encrypted. Above 2048, the key wraps the file password in
            // numbers from the tile size; size 1000 gives "12233" + password + "3250222".
            if ((flags & 2) != 0)
            {
                var pwd = file.password;
                if (flags > 2048)
                    pwd = (11233 + bildlist[TileIndex - 1]).ToString() + file.password + (3252222 - bildlist[TileIndex - 1] * 2).ToString();

                data = new BlowfishECB(pwd.ToByteArray()).Decrypt_ECB(data);
            }

            // With flag 8 or 16, the bytes go straight to ABj without unpacking.
            if (HelperX.IsFlagSet(flags, 8) || HelperX.IsFlagSet(flags, 16))
                return new ABj(data);

            // unpack tile
            if (!HelperX.IsFlagSet(flags, 1))   // compressed tiles
                return null;

            // Tile size and a full 768-byte palette are required before unpacking.
            if (principalheader.lTileWidth <= 0 || principalheader.lTileHeight <= 0)
                return null;
            if (principalheader.palette3x256 == null || principalheader.palette3x256.Length < 768)
                return null;

            var unpacked = ZipTools.UnzipBytesICS(data, 4);
            // Pinned so the address passed to J19 stays valid. The lambda given to J19 frees the
            // handle.
            var bitmapHandle = GCHandle.Alloc(unpacked, GCHandleType.Pinned);
            // Unpacked byte count over tile height, i.e. bytes per row.
            int lines = unpacked.Length / principalheader.lTileHeight;

            var source = new J19<Luminance<byte>>(bitmapHandle.AddrOfPinnedObject(),
                principalheader.lTileWidth, principalheader.lTileHeight, lines,
                bitmapHandle, x => { ((GCHandle)x).Free(); });

            var palette = new upC<Luminance<byte>, H3X<byte>>(
                (Luminance<byte> paletteindex, ref H3X<byte> bgra) =>
                {
                    // A palette index selects three consecutive bytes; index 10 reads bytes 30, 31
                    // and 32. Alpha is always 255.
                    var p = (byte)paletteindex * 3;

                    bgra.tPf = principalheader.palette3x256[p + 0];
                    bgra.QPH = principalheader.palette3x256[p + 1];
                    bgra.LPn = principalheader.palette3x256[p + 2];
                    bgra.APg = 255;
                });

            // The luminance image goes through GpV.gTj, then through the palette mapping above.
            return new ABj(YpY.OTt<Luminance<byte>, H3X<byte>>(GpV.gTj<Luminance<byte>>(Img.ImageToLuminance(source), (ept)2), palette));
        }

        /// <summary>
        /// JSON shape of the cached coverage record. Json.NET uses the property names as keys, so
        /// renaming them makes existing records unreadable.
        /// </summary>
        public class Qbh
        {
            public LocationArea[] amap { get; set; }
            public LocationArea amapall { get; set; }
            public List<string> moduleids { get; set; }
        }
    }
}
