using LanraVia.Db;

namespace LanraVia.Maps.Projection
{
    public partial class CalibrationInfo
    {
        public partial class CalibrationPoint
        {
            /// <summary>
            /// The point as a numbered waypoint at its geographic position.
            /// </summary>
            public Waypoint CreateCalWaypoint(int number)
            {
                return new Waypoint { Name = "Cal " + number, Lat = GeoPoint.Y ?? 0, Lon = GeoPoint.X ?? 0 };
            }
        }
    }
}
