/*
 * Opens an ECW raster file through the NCS native wrapper and serves it as a map source. The
 * constructor opens a file view, copies its file-info struct and builds size and metadata text;
 * LoadEcwMapItem then uses that struct to calibrate a MapItem and fill its name and info.
 * RenderTileAsync reuses the same open view for every tile: it clips the source rectangle to the
 * bitmap, sets the view to that region at the wanted output size and reads BGRA lines into an
 * image. The NCS library is initialised once per process through a static flag shared by all
 * readers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Proj4CSharp;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source.Ecw;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Class to read ECW maps.
    /// </summary>
    public class EcwMapReader : RasterMapSource
    {
        /// <summary>
        /// Shared by every reader, so Initialize and Configure run only on the first InitEcw call
        /// until ShutdownEcw clears the flag.
        /// </summary>
        private static bool _isInit;

        /// <summary>
        /// Handle of the opened ECW file view.
        /// </summary>
        private IntPtr _fileViewPointer;

        /// <summary>
        /// NCSFileInfo struct.
        /// </summary>
        NCSFileInfo _fileInfo;

        /// <summary>
        /// Band numbers which are red, green, blue, alpha.
        /// </summary>
        uint[] _bands;

        /// <summary>
        /// Constructor for making a ECW file reader.
        /// </summary>
        /// <param name="path"></param>
        public EcwMapReader(string path)
        {
            // The library must be initialised before OpenFileView, so this call comes first.
            InitEcw();

            // Open the file view
            NCSFunctions.ThrowOnError(
                NCSFunctions.OpenFileView(
                        path,
                        out _fileViewPointer,
                    IntPtr.Zero
                    ),
                "ECW error opening file");

            // Get the NCSFileInfo struct.
            IntPtr pv;
            NCSFunctions.ThrowOnError(
                NCSFunctions.GetViewFileInfo(_fileViewPointer, out pv),
                "ECW error reading file info");
            // The struct is copied once here, and all later methods read the copy rather than the
            // native pointer.
            _fileInfo = Marshal.PtrToStructure<NCSFileInfo>(pv);

            _bands = new uint[_fileInfo.nBands];
            // Identity mapping: band i is read as band i, so every band in the file is requested
            // in file order.
            for (uint i = 0; i < _fileInfo.nBands; ++i)
            {
                // initialize used bands to match source file
                _bands[i] = i;
            }

            // The bitmap size in pixels is what RenderTileAsync clips the source rectangle
            // against.
            BitmapSizePixel = new Rectangle(
                0, 0, (int)_fileInfo.nSizeX, (int)_fileInfo.nSizeY);

            // Fills MetaInfo, which LoadEcwMapItem later appends to the map's info text.
            UpdateMetaResults();
        }

        internal static void InitEcw()
        {
            if (!_isInit)
            {
                NCSFunctions.Initialize();
                NCSFunctions.Configure();
                _isInit = true;
            }
        }

        internal static void ShutdownEcw()
        {
            if (_isInit)
            {
                NCSFunctions.Shutdown();
                _isInit = false;
            }
        }

        public void LoadEcwMapItem(MapItem map)
        {
            // Calibration runs first because it sets map.Calibration and the map area, and it
            // yields text that is appended after MetaInfo below.
            Calibrate(map, out string calibrationInfo);

            // A name already set on the map is kept; only an empty one falls back to the file name
            // without extension.
            if (string.IsNullOrEmpty(map.Name))
                map.Name = Path.GetFileNameWithoutExtension(map.Url);

            if (string.IsNullOrEmpty(map.Info))
                map.Info = MetaInfo;
            else
                map.Info = map.Info + Environment.NewLine + MetaInfo;

            if (!string.IsNullOrEmpty(calibrationInfo))
                map.Info = map.Info + Environment.NewLine + Environment.NewLine + calibrationInfo;
        }

        private void Calibrate(MapItem map, out string info)
        {
            info = string.Empty;

            // Without a usable projection string the map's existing Calibration is left as it is,
            // and only the area step at the end runs.
            if (!string.IsNullOrEmpty(_fileInfo.szProjection) &&
                _fileInfo.szProjection != "UNKNOWN")
            {
                double wleft;
                double wtop;
                double wright;
                double wbottom;
                bool cellUnitsDegree;
                string projParams = string.Empty;

                // A GEODETIC projection string is passed to the projection factory unchanged.
                if (_fileInfo.szProjection.StartsWithCaseInvariant("GEODETIC"))
                {
                    projParams = _fileInfo.szProjection;
                }
                else if (_fileInfo.nFormatVersion == 2 &&
                        NCSFunctions.GetEpsgCode(_fileInfo.szDatum, _fileInfo.szProjection, out int _) ==
                        NCSError.NCS_INCOMPATIBLE_COORDINATE_DATUM)
                {
                    info =
                        "Datum: " + _fileInfo.szDatum +
                        "  Projection: " + _fileInfo.szProjection;

                    if (_fileInfo.szDatum == "NAD83" &&
                        _fileInfo.szProjection == "LATLON")
                    {
                        projParams =
                            "+proj=longlat +ellps=GRS80 +datum=NAD83 +no_defs";
                    }
                    else if (_fileInfo.szDatum == "NAD27" &&
                             _fileInfo.szProjection == "LATLON")
                    {
                        projParams =
                            "+proj=longlat +ellps=clrk66 +datum=NAD27 +no_defs";
                    }

                    if (!string.IsNullOrEmpty(projParams))
                        HelperX.AddLine(ref info, "Projection parameters: " + projParams);
                }

                IProjection proj = null;
                if (string.IsNullOrEmpty(projParams))
                {
                    HelperX.AddLine(ref info, "Projection: Unknown");
                }
                else
                {
                    // The factory receives the upper-cased parameter string; a null result keeps
                    // proj null, so ProjParams below becomes null.
                    proj = Proj4CSharp.Proj4CSharp.ProjectionFactoryFromName(projParams.ToUpper());
                    if (proj == null)
                        HelperX.AddLine(ref info, "Projection not supported: " + projParams);
                }

                cellUnitsDegree =
                    _fileInfo.eCellSizeUnits ==
                    NCSCellSizeUnitType.ECW_CELL_UNITS_DEGREES;

                var calinfo = new CalibrationInfo();
                calinfo.CalMode = CalMode.Seven;
                calinfo.ProjParams = proj?.InitParameter;

                // The origin is the top-left world coordinate, and each extent adds increment
                // times pixel count; for example origin Y 100, increment -0.5 and 200 rows give
                // wbottom 0.
                wtop = _fileInfo.fOriginY;
                wleft = _fileInfo.fOriginX;

                wbottom = wtop + (_fileInfo.fCellIncrementY * _fileInfo.nSizeY);
                wright = wleft + (_fileInfo.fCellIncrementX * _fileInfo.nSizeX);

                // The four corners pair world coordinates with pixel corners (0,0), (nSizeX,0),
                // (0,nSizeY) and (nSizeX,nSizeY) for the seven-mode calibration.
                calinfo.CalibrationPoints.Add(
                    CalibrationInfo.CalibrationPoint.Create(
                        wtop, wleft, 0, 0));
                calinfo.CalibrationPoints.Add(
                    CalibrationInfo.CalibrationPoint.Create(
                        wtop, wright, _fileInfo.nSizeX, 0));
                calinfo.CalibrationPoints.Add(
                    CalibrationInfo.CalibrationPoint.Create(
                        wbottom, wleft, 0, _fileInfo.nSizeY));
                calinfo.CalibrationPoints.Add(
                    CalibrationInfo.CalibrationPoint.Create(
                        wbottom, wright, _fileInfo.nSizeX, _fileInfo.nSizeY));

                // Degree cell units mark the calibration points as latitude and longitude rather
                // than projected coordinates.
                calinfo.CalPointsAreLatLon = cellUnitsDegree;
                calinfo.PixelWidth = (int) _fileInfo.nSizeX;
                calinfo.PixelHeight = (int) _fileInfo.nSizeY;

                map.Calibration = calinfo;
            }

            // Runs on both paths, so a map whose calibration is not marked calibrated still gets
            // an area from the generic helper.
            if (map.Calibration.IsCalibrated)
                map.Calibration.ComputeMapArea(map);
            else
                MapSourceExtensions.ComputeMapArea(map);
        }

        /// <summary>
        /// Builds a one-line summary of the file-info fields for display.
        /// </summary>
        private void UpdateMetaResults()
        {
            MetaInfo = $@"Image Size: {_fileInfo.nSizeX} x {_fileInfo.nSizeY}  Format Version: {_fileInfo.nFormatVersion}";

            MetaInfo += $@"  Compression: {_fileInfo.nCompressionRate}, {_fileInfo.eCellSizeUnits} = {_fileInfo.fCellIncrementX}, {_fileInfo.fCellIncrementY}, {_fileInfo.fOriginX}, {_fileInfo.fOriginY}, {_fileInfo.szDatum}, {_fileInfo.szProjection}, {_fileInfo.fCWRotationDegrees}   CellType: {_fileInfo.eCellType}   Bands: {_fileInfo.nBands}.  Color Space: {_fileInfo.eColorSpace}  CellType: {_fileInfo.eCellType}";
        }

        public override void Dispose()
        {
            base.Dispose();

            // A zero handle means no view was opened, so there is nothing to close.
            if (_fileViewPointer != IntPtr.Zero)
                NCSFunctions.CloseFileView(_fileViewPointer, true);
        }

        public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
            base.Init(mark, mapControl, reportProgress);
        }

        /// <summary>
        /// Renders the area of a map indicated from source map tile into the set output.
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="graphics"></param>
        /// <param name="mainlayer"></param>
        /// <param name="cancellationtoken"></param>
        /// <returns></returns>
        public override async Task<bool> RenderTileAsync(
            LocationArea tile, IGraphicsRendererImg32 graphics, Wj.FbB mainlayer, CancellationToken cancellationtoken)
        {
            // The base call must succeed first; this method reads _sourceRect and _needReproject
            // without setting them.
            if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            try
            {
                // Parts of the source rectangle lying outside the bitmap.
                var leftOutside = _sourceRect.Left < 0 ? _sourceRect.Left : 0;
                // Each Outside value is how far the source rectangle passes an edge: negative for
                // left and top, positive for right and bottom, zero when inside.
                var topOutside = _sourceRect.Top < 0 ? _sourceRect.Top : 0;
                var rightOutside = _sourceRect.Right > BitmapSizePixel.Width
                    ? _sourceRect.Right - BitmapSizePixel.Width
                    : 0;
                var bottomOutside = _sourceRect.Bottom > BitmapSizePixel.Height
                    ? _sourceRect.Bottom - BitmapSizePixel.Height
                    : 0;

                var targetRect = new Rectangle(0, 0, graphics.Width, graphics.Height);
                var image = new Wj.ABj(targetRect.Width, targetRect.Height);

                // The read rectangle is the source rectangle clipped to the bitmap, so the native
                // view is never asked for pixels outside the file.
                var readRect = new Rectangle(
                    new Point(_sourceRect.Left - leftOutside, _sourceRect.Top - topOutside),
                    new Point(_sourceRect.Right - rightOutside - 1,
                              _sourceRect.Bottom - bottomOutside - 1));

                // The clipped share of the source scales the output size; for example if only half
                // of a 2000-pixel-wide source lies inside the bitmap, a 256-pixel target reads
                // about 128 columns.
                var readScaleX = (float)readRect.Width / _sourceRect.Width;
                var readScaleY = (float)readRect.Height / _sourceRect.Height;
                var readWidth = (int)(targetRect.Width * readScaleX);
                var readHeight = (int)(targetRect.Height * readScaleY);

                // Sets the view to the clipped region at the reduced output size, so every
                // ReadViewLineBgra call below returns one already-scaled line.
                NCSFunctions.ThrowOnError(
                    NCSFunctions.SetFileView(
                        _fileViewPointer, _fileInfo.nBands, _bands,
                        (uint)readRect.Left, (uint)readRect.Top, (uint)(readRect.Right - 1),
                        (uint)(readRect.Bottom - 1), (uint)readWidth, (uint)readHeight),
                    "ECW error reading image");

                using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(image.l6a()))
                {
                    var stride = pixels.Width * image.k63();
                    var scaleX = (float)targetRect.Width / _sourceRect.Width;
                    var scaleY = (float)targetRect.Height / _sourceRect.Height;
                    // Clipped-off left and top parts are turned into target pixels and then into
                    // offsets in the same units as stride, so the lines land where the region sits
                    // in the tile.
                    var xOffset = (int)(-leftOutside * scaleX) * image.k63();
                    var yOffset = (int)(-topOutside * scaleY) * stride;

                    // Writing starts at the offset point; rows above it and columns left of it are
                    // not written by the loop.
                    var line = pixels.ImageData + yOffset + xOffset;
                    // Exactly readHeight lines are read because that is the height the view was
                    // set to; each line is written one stride below the previous one.
                    for (var row = 0; row < readHeight; row++)
                    {
                        NCSFunctions.ThrowOnError(
                            NCSFunctions.ReadViewLineBgra(_fileViewPointer, line),
                            "ECW error reading image line");
                        line += stride;
                    }
                }

                // When reprojection is needed the image goes through DrawImage for this tile;
                // otherwise it is handed straight to the graphics image.
                if (_needReproject)
                    DrawImage(tile, graphics, _sourceRect, image);
                else
                    graphics.Image.gso(image);

                return true;
            }
            catch (Exception)
            {
                // Any failure, including a native error raised by ThrowOnError, makes the tile
                // report false rather than throw.
                return false;
            }
        }
    }
}
