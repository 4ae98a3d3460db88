using System;
using LanraVia.Gps;
using LanraVia.Qmv;
using static LanraVia.Geo.Units;

namespace LanraVia.Geo
{
    /// <summary>
    /// A position: latitude and longitude in degrees (or x/y in the unit given by Unit), with
    /// altitude in metres and, for GPS positions, speed in km/h, course in degrees and time.
    /// </summary>
    public partial class Coordinate
    {
        /// <summary>
        /// What a GPS position carries beyond the point itself.
        /// </summary>
        public class MoreData
        {
            public double HorizontalAccuracy { get; set; }

            public double VerticalAccuracy { get; set; }

            public Fix Fix { get; set; }

            public int Satellites { get; set; }

            /// <summary>
            /// Dilution of precision.
            /// </summary>
            public double Dop { get; set; }

            public string GpsName { get; set; }

            /// <summary>
            /// The pixel of the map image under this position, where there is one.
            /// </summary>
            public Tuple<double, double> Pixel { get; set; }

            public Address Address { get; set; }

            /// <summary>
            /// The offset of the local time zone from UTC, once it was looked up.
            /// </summary>
            public TimeSpan? TimeOffset { get; set; }
        }

        MoreData _more;

        public Coordinate()
        {
        }

        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Coordinate(double latitude, double longitude, eUnits unit)
            : this(latitude, longitude)
        {
            Unit = unit;
        }

        public Coordinate(double latitude, double longitude, double altitude, double speed, double course, DateTime datetime, double horizontalAccuracy, double verticalAccuracy, int satellites)
            : this(latitude, longitude)
        {
            Altitude = altitude;
            Speed = speed;
            Course = course;
            Datetime = datetime;
            More.HorizontalAccuracy = horizontalAccuracy;
            More.VerticalAccuracy = verticalAccuracy;
            More.Satellites = satellites;
        }

        public Coordinate(double dLat, double dLon, double dAlt, double dDop, double dSpeed, DateTime tDate)
            : this(dLat, dLon)
        {
            Altitude = dAlt;
            Speed = dSpeed;
            Datetime = tDate;
            More.Dop = dDop;
        }

        public Coordinate(LatLon latlon)
            : this(latlon.Lat, latlon.Lon)
        {
        }

        public Coordinate(Coordinate other)
        {
            Latitude = other.Latitude;
            Longitude = other.Longitude;
            Altitude = other.Altitude;
            Speed = other.Speed;
            Course = other.Course;
            Datetime = other.Datetime;
            Unit = other.Unit;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Metres.
        /// </summary>
        public double Altitude { get; set; }

        /// <summary>
        /// km/h.
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Degrees clockwise from north.
        /// </summary>
        public double Course { get; set; }

        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime Datetime { get; set; }

        public eUnits Unit { get; set; } = eUnits.DEGREE;

        public MoreData More => _more ?? (_more = new MoreData());

        /// <summary>
        /// A new coordinate with no position (NaN), which is not ok.
        /// </summary>
        public static Coordinate Empty => new Coordinate(double.NaN, double.NaN);

        /// <summary>
        /// True for a set position, and for geographic units one on the earth.
        /// </summary>
        public bool IsOk
        {
            get
            {
                if (double.IsNaN(Latitude) || double.IsNaN(Longitude) || double.IsInfinity(Latitude) || double.IsInfinity(Longitude))
                    return false;
                if (Unit != eUnits.DEGREE)
                    return true;
                return Latitude >= -90 && Latitude <= 90 && Longitude >= -180 && Longitude <= 180;
            }
        }

        /// <summary>
        /// True when the unit is degrees of latitude and longitude.
        /// </summary>
        public bool DegPt => Unit == eUnits.DEGREE;

        public static bool IsCoordinateOk(Coordinate coordinate)
        {
            return coordinate != null && coordinate.IsOk;
        }

        /// <summary>
        /// True when both are set and differ by no more than maxDegree in latitude and in
        /// longitude and by no more than maxAltitude metres in altitude.
        /// </summary>
        public static bool IsCoordinatesClose(Coordinate a, Coordinate b, double maxDegree, double maxAltitude)
        {
            if (a == null || b == null)
                return false;
            return Math.Abs(a.Latitude - b.Latitude) <= maxDegree
                && Math.Abs(a.Longitude - b.Longitude) <= maxDegree
                && Math.Abs(a.Altitude - b.Altitude) <= maxAltitude;
        }

        /// <summary>
        /// Brings the longitude into -180..180 and the latitude into -90..90.
        /// </summary>
        public void Normalize()
        {
            if (double.IsNaN(Longitude) || double.IsNaN(Latitude))
                return;
            Longitude = ((Longitude + 180) % 360 + 360) % 360 - 180;
            Latitude = Math.Max(-90, Math.Min(90, Latitude));
        }

        /// <summary>
        /// The position alone, without GPS data.
        /// </summary>
        public Coordinate WorldPoint()
        {
            return new Coordinate(Latitude, Longitude, Unit) { Altitude = Altitude };
        }

        public double CalcDistanceMeter(Coordinate other)
        {
            return Calculations.CalcDistanceMeter(this, other);
        }

        /// <summary>
        /// The distance to the other position in metres.
        /// </summary>
        public double DistanceTo(Coordinate other)
        {
            return CalcDistanceMeter(other);
        }

        public Coordinate Clone()
        {
            return new Coordinate(this);
        }

        public string ToStringCoo()
        {
            return Coordinatesystems.ToStringCoo(this);
        }

        public override string ToString()
        {
            return ToStringCoo();
        }

        public static Coordinate operator +(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.Latitude + b.Latitude, a.Longitude + b.Longitude, a.Unit) { Altitude = a.Altitude + b.Altitude };
        }

        public static Coordinate operator -(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.Latitude - b.Latitude, a.Longitude - b.Longitude, a.Unit) { Altitude = a.Altitude - b.Altitude };
        }
    }
}
