/*
 * Wraps the native Vmi map library so that a map file can be opened, described and drawn into
 * tiles on a loop thread. Open stores the filename and starts the loop, and InitLoop then opens a
 * session and a file handle on that thread. Each DoJob call puts the tile parameters into the
 * shared _job field, signals the loop through ReportNewJob and returns the image held in that job;
 * RenderJob fills it in. Find opens a file on the calling thread just long enough to build a
 * MapItem from its header and bounds. The projection members convert between geographic and pixel
 * coordinates through the same file handle.
 */
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Maps.Projection;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ExceptionServices;


namespace SylaNor.Maps.Source
{
    public class LoopActionVmi : SameThreadLoopJobs<Wj.ABj>, IMapProjection
    {
        private class Job
        {
            public Wj.ABj img32;
            public int w;
            public int h;
            public Rectangle tile;
        }


        #region init deInit
        public void Open(string filename)
        {
            _filename = filename;

            base.RunLoop();
        }

        /// <summary>
        /// Returns null when opening fails. CloseFile still runs in that case, so any session
        /// created by OpenFile is released.
        /// </summary>
        public MapItem Find(string filename)
        {
            MapItem map = null;

            if (OpenFile(filename))
                map = ReadHeader();

            CloseFile();

            return map;
        }
        #endregion

        #region custom GetData
        /// <summary>
        /// The parameters are expected in the order tile Rectangle, width, height. Fewer than three
        /// parameters, or other types, throw when the job is built.
        /// </summary>
        public override Wj.ABj DoJob(params object[] parameter)
        {
            _job = new Job
            {
                tile = (Rectangle)parameter[0],
                w = (int)parameter[1],
                h = (int)parameter[2],
            };

            base.ReportNewJob(); // start executing the job

            return _job.img32;
        }
        #endregion

        #region implement LoopJobs
        protected override void InitLoop()
        {
            base.InitLoop();

            // A failed open only ends InitLoop early; the loop keeps running with a zero file
            // handle.
            if (!OpenFile(_filename))
                return;
        }

        protected override void CancelLoop()
        {
            base.CancelLoop();
        }

        protected override void RenderJob()
        {
            // ReportJobDone is called even when no job is set, so each reported job gets a
            // completion signal.
            if (_job != null)
                _job.img32 = Render(_job.tile, _job.w, _job.h);

            base.ReportJobDone();
        }
        #endregion

        #region OpenFile, CloseFile
        private bool OpenFile(string filename)
        {
            _sessionHandle = Vmi.CreateSession();

            Vmi.StartLogging();

            // A zero session makes CloseFile return at once, because it checks the session handle
            // first.
            if (_sessionHandle == IntPtr.Zero)
                return false;

            Vmi.DoubleRect bounds = new Vmi.DoubleRect();

            _fileHandle = Vmi.OpenMapFile(_sessionHandle, filename, null, ref bounds);

            Vmi.StartLogging();

            if (_fileHandle == IntPtr.Zero)
                return false;

            Vmi.IntRect size = new Vmi.IntRect();
            Vmi.GetMapImageSize(_fileHandle, ref size);

            // Only right and bottom are used, so the pixel rectangle always starts at the origin.
            _bitmapSizePixel = new Rectangle(0, 0, size.right, size.bottom);

            // The arguments map Top to north, Left to west, Bottom to south and Right to east.
            _geoArea = new LocationArea(bounds.Top, bounds.Left, bounds.Bottom, bounds.Right);

            return true;
        }

        private MapItem ReadHeader()
        {
            if (_fileHandle == IntPtr.Zero)
                return null;

            string name;
            string info;
            int zoom;
            Vmi.GetMapHeaderValues(_fileHandle, out name, out info, out zoom);

            Vmi.StartLogging();

            // The zoom range is fixed at 3 to 12, whatever the file contains.
            MapItem map = new MapItem
            {
                AreaNorth = _geoArea.North,
                AreaWest = _geoArea.West,
                AreaSouth = _geoArea.South,
                AreaEast = _geoArea.East,
                Name = name,
                Info = info,
                MinZoomLevel = 3,
                MaxZoomLevel = 12,
                Calibration = new CalibrationInfo
                {
                    PixelWidth = _bitmapSizePixel.Width,
                    PixelHeight = _bitmapSizePixel.Height,
                    DontNeedThis = true,
                },
            };

            return map;
        }

        private void CloseFile()
        {
            if (_sessionHandle == IntPtr.Zero)
                return;

            if (_fileHandle != IntPtr.Zero)
                Vmi.CloseMapFile(_sessionHandle, _fileHandle);

            Vmi.CloseSession(_sessionHandle);

            _sessionHandle = IntPtr.Zero;
            _fileHandle = IntPtr.Zero;
        }
        #endregion

        #region Render
        private LoopActionVmi.Job _job;

        private string _filename;

        private IntPtr _fileHandle;
        private IntPtr _sessionHandle;

        private Rectangle _bitmapSizePixel;

        private LocationArea _geoArea;


        /// <summary>
        /// These attributes let the catch below also receive corrupted-state exceptions raised by
        /// the native render call, so any failure yields null.
        /// </summary>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]
        private Wj.ABj Render(Rectangle tile, int w, int h)
        {
            Wj.ABj img32 = null;

            try
            {

                Vmi.IntRect size = new Vmi.IntRect();

                size.left = 0;
                size.top = 0;
                size.right = w;
                size.bottom = h;

                Vmi.IntRect tileRect = new Vmi.IntRect();
                tileRect.left = tile.Left;
                tileRect.top = tile.Top;
                tileRect.right = tile.Right;
                tileRect.bottom = tile.Bottom;

                int bitsPerPixel = 24;

                // Each row is padded up to a multiple of 4 bytes. For example, with w = 101 there
                // are 2424 bits per row; adding 31 gives 2455, dividing by 32 gives 76, and
                // multiplying by 4 gives 304 bytes instead of 303. With h = 50 the buffer is 15200
                // bytes.
                long size32 = ((((long)w * (long)bitsPerPixel) + ((long)31)) / ((long)32)) * ((long)4) * ((long)h);

                // The array is pinned so that native code can write through the pointer. The pixel
                // buffer's release delegate frees the handle.
                GCHandle pinnedArray = GCHandle.Alloc(new byte[size32], GCHandleType.Pinned);
                IntPtr pointer = pinnedArray.AddrOfPinnedObject();

                // The session context is switched only for the duration of the render and then
                // restored.
                IntPtr pSessionOld = Vmi.SetSessionContext();
                Vmi.RenderImage(_fileHandle, pointer, ref tileRect, ref size, true);
                Vmi.RestoreSessionContext(pSessionOld);

                // Dividing the total size by h gives the padded row length back, for example 15200
                // / 50 = 304. An h of zero throws here, and the catch makes Render return null.
                int stride = (int)(size32 / h);

                // Creates an image from the data pointed at
                PixelBuffer<Bgr<byte>> pdata = new PixelBuffer<Bgr<byte>>(pointer, w, h, stride, pinnedArray, (handle) =>
                {
                    // This delegate will be called when the pixel buffer is released
                    ((GCHandle)handle).Free();
                });

                // The 24-bit BGR pixels are converted to a 32-bit image with every pixel marked
                // opaque.
                img32 = new Wj.ABj(PixelConverter.Convert<Wj.H3X<byte>>(ImageWrapper.Wrap(pdata), AlphaMode.Opaque));
            }
            catch (Exception)
            {
            }

            return img32;
        }
        #endregion

        #region IMapProjection
        LocationArea IMapProjection.ValidGeoArea
        {
            get
            {
                return _geoArea;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IMapProjection.Id
        {
            get
            {
                // The same fixed identifier is returned for every file.
                return "MobacVmi";
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public eUnits Unit
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        void IMapProjection.LatLon2XY(double latitude, double longitude, out double x, out double y)
        {
            Vmi.DoublePoint geo = new Vmi.DoublePoint();
            // Vmi points use x for longitude and y for latitude.
            geo.x = longitude;
            geo.y = latitude;

            Vmi.IntPoint pix = new Vmi.IntPoint();

            Vmi.GeoToPixel(_fileHandle, ref geo, ref pix);

            x = pix.x;
            y = pix.y;
        }

        Coordinate IMapProjection.XY2LatLon(double x, double y)
        {
            Vmi.IntPoint pix = new Vmi.IntPoint();
            // Fractional pixel positions are truncated toward zero before the native lookup.
            pix.x = (int)x;
            pix.y = (int)y;

            Vmi.DoublePoint geo = new Vmi.DoublePoint();
            Vmi.PixelToGeo(_fileHandle, ref pix, ref geo);

            // Coordinate is built as latitude first, so y and x are swapped back here.
            return new Coordinate(geo.y, geo.x);
        }
        #endregion

        public LoopActionVmi()
        {
        }
    }

}
