using LanraVia.Geo;

namespace LanraVia.Db
{
    public static partial class DbExtensions
    {
        /// <summary>
        /// The position of a point mark, the center of other marks; null when it has none.
        /// </summary>
        public static Coordinate Coordinate(this IMark a_mark)
        {
            return (a_mark as IMarkPoint)?.Coordinate;
        }

        public static Coordinate Coordinate(this IMarkEx a_markex)
        {
            if (a_markex?.Mark is IMarkPoint point)
                return point.Coordinate;
            return a_markex?.BoundingBox?.Center;
        }

        /// <summary>
        /// Moves the point to the coordinate.
        /// </summary>
        public static void Move(IMarkPoint a_point, Coordinate a_coordinate)
        {
            a_point.Lat = a_coordinate.Latitude;
            a_point.Lon = a_coordinate.Longitude;
        }

        /// <summary>
        /// A map with a calibration.
        /// </summary>
        public static bool IsMapCalibrated(this IMarkEx a_markex)
        {
            return a_markex?.Mark is MapItem map && map.Calibration != null && map.Calibration.IsCalibrated;
        }
    }
}
