using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// How a scanned map is put on the earth: points known both on the map image (pixels) and
    /// on the earth (latitude/longitude, or x/y of the projection when CalPointsAreLatLon is
    /// off), the mode and the projection parameters.
    /// </summary>
    public partial class CalibrationInfo
    {
        /// <summary>
        /// A pair of numbers that may be unset.
        /// </summary>
        public class Point
        {
            public double? X { get; set; }

            public double? Y { get; set; }

            public bool IsOk => X.HasValue && Y.HasValue && !double.IsNaN(X.Value) && !double.IsNaN(Y.Value);
        }

        public partial class CalibrationPoint
        {
            /// <summary>
            /// X longitude (or easting), Y latitude (or northing).
            /// </summary>
            public Point GeoPoint { get; set; } = new Point();

            /// <summary>
            /// Pixel column and row, rows counted from the top.
            /// </summary>
            public Point MapPoint { get; set; } = new Point();

            public bool IsOk => GeoPoint != null && MapPoint != null && GeoPoint.IsOk && MapPoint.IsOk;

            public static CalibrationPoint Create(double latitude, double longitude, double pixelX, double pixelY)
            {
                return new CalibrationPoint
                {
                    GeoPoint = new Point { X = longitude, Y = latitude },
                    MapPoint = new Point { X = pixelX, Y = pixelY }
                };
            }
        }

        public List<CalibrationPoint> CalibrationPoints { get; set; } = new List<CalibrationPoint>();

        public CalMode CalMode { get; set; } = CalMode.GCP;

        public bool CalPointsAreLatLon { get; set; } = true;

        /// <summary>
        /// Proj4 parameters (or "EPSG:nnnn") of the map's projection; empty for latitude and
        /// longitude.
        /// </summary>
        public string ProjParams { get; set; }

        /// <summary>
        /// The datum the map's coordinates refer to, where the map file names one.
        /// </summary>
        public GeoDatum Datum7 { get; set; }

        /// <summary>
        /// The outline of the map's valid part, in pixels; null for the whole image.
        /// </summary>
        public List<Coordinate> BoundingPolygon { get; set; }

        public int PixelWidth { get; set; }

        public int PixelHeight { get; set; }

        /// <summary>
        /// Set for maps that place themselves (tiles in a known projection) and need no points.
        /// </summary>
        public bool DontNeedThis { get; set; }

        /// <summary>
        /// Set for a map taken over from the old version whose calibration must be read again.
        /// </summary>
        public bool Qv7NeedReimport { get; set; }

        public static CalibrationInfo CreateDontNeedThis()
        {
            return new CalibrationInfo { DontNeedThis = true };
        }

        /// <summary>
        /// The calibration of an image of the whole web mercator world of the size.
        /// </summary>
        public static CalibrationInfo CreateMercator(int width, int height)
        {
            double max = 20037508.342789244;
            Point P(double x, double y) => new Point { X = x, Y = y };
            return new CalibrationInfo
            {
                CalMode = CalMode.Proj,
                ProjParams = SegmentExtensions.PROJ_WEBMERCATOR,
                CalPointsAreLatLon = false,
                PixelWidth = width,
                PixelHeight = height,
                CalibrationPoints = new List<CalibrationPoint>
                {
                    new CalibrationPoint { GeoPoint = P(-max, max), MapPoint = P(0, 0) },
                    new CalibrationPoint { GeoPoint = P(max, max), MapPoint = P(width, 0) },
                    new CalibrationPoint { GeoPoint = P(-max, -max), MapPoint = P(0, height) },
                    new CalibrationPoint { GeoPoint = P(max, -max), MapPoint = P(width, height) },
                }
            };
        }

        /// <summary>
        /// The four corners of the area on the corners of an image of the size.
        /// </summary>
        public static List<CalibrationPoint> Create4(LocationArea area, int width, int height)
        {
            return new List<CalibrationPoint>
            {
                CalibrationPoint.Create(area.North, area.West, 0, 0),
                CalibrationPoint.Create(area.North, area.East, width, 0),
                CalibrationPoint.Create(area.South, area.West, 0, height),
                CalibrationPoint.Create(area.South, area.East, width, height),
            };
        }

        /// <summary>
        /// Why the map cannot be placed yet; null when it can.
        /// </summary>
        public string ReasonIfCaliNotOk
        {
            get
            {
                if (DontNeedThis)
                    return null;
                int ok = CalibrationPoints?.Count(p => p.IsOk) ?? 0;
                if (ok < 2)
                    return "At least 2 calibration points are needed, " + ok + " are set";
                if (CalibrationPoints.Count != ok)
                    return (CalibrationPoints.Count - ok) + " calibration points are incomplete";
                if (!CalPointsAreLatLon && string.IsNullOrEmpty(ProjParams))
                    return "Projected calibration points need a projection";
                if (!string.IsNullOrEmpty(ProjParams))
                {
                    try
                    {
                        new Proj4(ToProjParams());
                    }
                    catch (System.Exception ex)
                    {
                        return ex.Message;
                    }
                }
                return null;
            }
        }

        public bool IsCalibrated => ReasonIfCaliNotOk == null;

        /// <summary>
        /// The Proj4 parameters: ProjParams, or latitude/longitude on the map's datum.
        /// </summary>
        public string ToProjParams()
        {
            if (!string.IsNullOrEmpty(ProjParams))
                return ProjParams;
            if (Datum7 != null)
                return "+proj=longlat" + Datum7.ToProjParams() + " +no_defs";
            return "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";
        }

        public void SetProjParams(string projParams)
        {
            ProjParams = projParams;
        }

        public override string ToString()
        {
            return CalMode + ", " + (CalibrationPoints?.Count ?? 0) + " points" + (string.IsNullOrEmpty(ProjParams) ? "" : ", " + ProjParams);
        }
    }
}
