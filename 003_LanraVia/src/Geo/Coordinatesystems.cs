using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LanraVia.Maps.Projection;

namespace LanraVia.Geo
{
    /// <summary>
    /// The coordinate system in which coordinates are shown and typed in: WGS84 degrees, or a
    /// projected system (web mercator, UTM, Gauss-Krüger of Germany and Austria, the Austrian
    /// Bundesmeldenetz) in metres.
    /// </summary>
    public static class Coordinatesystems
    {
        public enum eUnit
        {
            Degree,
            Meter
        }

        /// <summary>
        /// One coordinate system: its unit, the grid spacings offered for it and, for projected
        /// systems, the projection (per zone).
        /// </summary>
        public class Definition
        {
            readonly Func<double, string> _proj4;

            internal Definition(eCoordinatesystem system, eUnit unit, double[] gridSizes, Func<double, string> proj4)
            {
                System = system;
                Unit = unit;
                GridSíze = new List<double>(gridSizes);
                _proj4 = proj4;
            }

            public eCoordinatesystem System { get; }

            public eUnit Unit { get; }

            /// <summary>
            /// Spacings of grid lines, in the unit.
            /// </summary>
            public List<double> GridSíze { get; }

            /// <summary>
            /// The projection at the longitude (zone systems choose their zone by it); null for
            /// degrees.
            /// </summary>
            public Proj4 ProjectionAt(double longitude)
            {
                return _proj4 == null ? null : new Proj4(_proj4(longitude));
            }

            /// <summary>
            /// The projection of the map's centre zone (the zone of longitude 0 outside Europe).
            /// </summary>
            public Proj4 Proj4 => ProjectionAt(ZoneLongitude);
        }

        static readonly double[] _degreeGrid = { 0.0001, 0.0002, 0.0005, 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 15, 30, 45 };
        static readonly double[] _meterGrid = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000 };

        const string Bessel = " +ellps=bessel";
        const string Mgi = " +datum=hermannskogel +units=m +no_defs";

        /// <summary>
        /// Longitude whose zone Current.Proj4 uses.
        /// </summary>
        public static double ZoneLongitude { get; set; } = 13.5;

        static string AustrianMeridian(int ferro, double falseEasting)
        {
            double lon0 = ferro - 17 - 40 / 60.0;
            return "+proj=tmerc +lat_0=0 +lon_0=" + lon0.ToString("R", CultureInfo.InvariantCulture) + " +k=1 +x_0="
                + falseEasting.ToString(CultureInfo.InvariantCulture) + " +y_0=-5000000" + Mgi;
        }

        static int AustrianStrip(double longitude)
        {
            return longitude < 11.8333 ? 28 : longitude < 14.8333 ? 31 : longitude < 17.8333 ? 34 : 37;
        }

        static readonly Dictionary<eCoordinatesystem, Definition> _all = new Dictionary<eCoordinatesystem, Definition>
        {
            [eCoordinatesystem.WGS84] = new Definition(eCoordinatesystem.WGS84, eUnit.Degree, _degreeGrid, null),
            [eCoordinatesystem.WGS84_Pseudomercator] = new Definition(eCoordinatesystem.WGS84_Pseudomercator, eUnit.Meter, _meterGrid,
                lon => "+proj=merc +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +no_defs"),
            [eCoordinatesystem.Rest] = new Definition(eCoordinatesystem.Rest, eUnit.Meter, _meterGrid,
                lon => "+proj=utm +zone=" + UtmZone(lon) + " +ellps=WGS84 +datum=WGS84 +units=m +no_defs"),
            [eCoordinatesystem.GK_Potsdam] = new Definition(eCoordinatesystem.GK_Potsdam, eUnit.Meter, _meterGrid,
                lon =>
                {
                    int zone = Math.Max(2, Math.Min(5, (int)Math.Round(lon / 3)));
                    return "+proj=tmerc +lat_0=0 +lon_0=" + zone * 3 + " +k=1 +x_0=" + (zone * 1000000 + 500000) + " +y_0=0" + Bessel + " +datum=potsdam +units=m +no_defs";
                }),
            [eCoordinatesystem.GK_Hermannskogel] = new Definition(eCoordinatesystem.GK_Hermannskogel, eUnit.Meter, _meterGrid,
                lon => AustrianMeridian(AustrianStrip(lon), 0)),
            [eCoordinatesystem.GK_M28] = new Definition(eCoordinatesystem.GK_M28, eUnit.Meter, _meterGrid, lon => AustrianMeridian(28, 0)),
            [eCoordinatesystem.GK_M31] = new Definition(eCoordinatesystem.GK_M31, eUnit.Meter, _meterGrid, lon => AustrianMeridian(31, 0)),
            [eCoordinatesystem.GK_M34] = new Definition(eCoordinatesystem.GK_M34, eUnit.Meter, _meterGrid, lon => AustrianMeridian(34, 0)),
            [eCoordinatesystem.GK_M37] = new Definition(eCoordinatesystem.GK_M37, eUnit.Meter, _meterGrid, lon => AustrianMeridian(37, 0)),
            [eCoordinatesystem.Bundesmeldenetz] = new Definition(eCoordinatesystem.Bundesmeldenetz, eUnit.Meter, _meterGrid,
                lon =>
                {
                    int strip = Math.Min(34, AustrianStrip(lon));
                    return AustrianMeridian(strip, strip == 28 ? 150000 : strip == 31 ? 450000 : 750000);
                }),
        };

        static Definition _current = _all[eCoordinatesystem.WGS84];

        public static Definition Current => _current;

        public static void Init(eCoordinatesystem system)
        {
            _current = _all.TryGetValue(system, out Definition d) ? d : _all[eCoordinatesystem.WGS84];
        }

        static int UtmZone(double longitude)
        {
            return Math.Max(1, Math.Min(60, (int)Math.Floor((longitude + 180) / 6) + 1));
        }

        #region formatting

        static string DegreeMinutes(double value, string positive, string negative, int degreeDigits)
        {
            if (double.IsNaN(value))
                return "";
            string hemisphere = value < 0 ? negative : positive;
            double abs = Math.Abs(value);
            int degrees = (int)abs;
            double minutes = Math.Round((abs - degrees) * 60, 3);
            if (minutes >= 60)
            {
                degrees++;
                minutes = 0;
            }
            return hemisphere + degrees.ToString(new string('0', degreeDigits), CultureInfo.InvariantCulture) + "° "
                + minutes.ToString("00.000", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// "N48° 12.000'".
        /// </summary>
        public static string ToStringLat(double latitude)
        {
            return DegreeMinutes(latitude, "N", "S", 2);
        }

        /// <summary>
        /// "E016° 22.200'".
        /// </summary>
        public static string ToStringLon(double longitude)
        {
            return DegreeMinutes(longitude, "E", "W", 3);
        }

        /// <summary>
        /// The coordinate in the current system: "N48° 12.000' E016° 22.200'", or easting and
        /// northing in whole metres (UTM with its zone in front).
        /// </summary>
        public static string ToStringCoo(Coordinate coordinate)
        {
            if (!Coordinate.IsCoordinateOk(coordinate))
                return "";
            if (coordinate.Unit != Units.eUnits.DEGREE)
                return coordinate.Longitude.ToString("0.##", CultureInfo.InvariantCulture) + " " + coordinate.Latitude.ToString("0.##", CultureInfo.InvariantCulture);

            var proj = _current.ProjectionAt(coordinate.Longitude);
            if (proj == null)
                return ToStringLat(coordinate.Latitude) + " " + ToStringLon(coordinate.Longitude);

            proj.LatLon2XY(coordinate.Latitude, coordinate.Longitude, out double x, out double y);
            string text = Math.Round(x).ToString("0", CultureInfo.InvariantCulture) + " " + Math.Round(y).ToString("0", CultureInfo.InvariantCulture);
            return _current.System == eCoordinatesystem.Rest ? UtmZone(coordinate.Longitude) + " " + text : text;
        }

        #endregion

        #region parsing

        static readonly Regex _number = new Regex(@"[-+]?\d+(?:[.,]\d+)?");

        /// <summary>
        /// The numbers in the text, in order (decimal point or comma).
        /// </summary>
        public static List<double> ParseNumbers(string text)
        {
            return _number.Matches(text ?? "").Cast<Match>().Select(m => Units.StringToDouble(m.Value)).ToList();
        }

        static double Sexagesimal(List<double> numbers)
        {
            double sign = numbers[0] < 0 ? -1 : 1;
            double value = Math.Abs(numbers[0]);
            if (numbers.Count > 1)
                value += numbers[1] / 60;
            if (numbers.Count > 2)
                value += numbers[2] / 3600;
            return sign * value;
        }

        /// <summary>
        /// Reads a position: degrees as decimals, degrees and minutes, or degrees, minutes and
        /// seconds, with or without hemisphere letters (N S E W, O for east), or easting and
        /// northing of the current projected system (UTM with its zone in front). The
        /// coordinate is replaced only when the text parses.
        /// </summary>
        public static bool TryParse(string text, ref Coordinate coordinate)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;

            var tokens = Regex.Matches(text.ToUpperInvariant(), @"[-+]?\d+(?:[.,]\d+)?|[NSEWO]").Cast<Match>().Select(m => m.Value).ToList();
            var letters = tokens.Where(t => char.IsLetter(t[0])).ToList();
            var numbers = tokens.Where(t => !char.IsLetter(t[0])).Select(Units.StringToDouble).ToList();
            if (numbers.Any(double.IsNaN))
                return false;
            if (letters.Count == 0 && numbers.Count == 3 && _current.System == eCoordinatesystem.Rest)
                return TryParseProjected(numbers[1], numbers[2], (int)numbers[0], ref coordinate);
            if (numbers.Count < 2 || numbers.Count > 6 || numbers.Count % 2 != 0)
                return false;

            double lat, lon;
            if (letters.Count == 2)
            {
                // Split the numbers in two halves, each with its hemisphere letter.
                int half = numbers.Count / 2;
                var first = numbers.Take(half).ToList();
                var second = numbers.Skip(half).ToList();
                string l1 = letters[0];
                string l2 = letters[1];
                double v1 = Sexagesimal(first) * (l1 == "S" || l1 == "W" ? -1 : 1);
                double v2 = Sexagesimal(second) * (l2 == "S" || l2 == "W" ? -1 : 1);
                bool firstIsLat = l1 == "N" || l1 == "S";
                bool secondIsLat = l2 == "N" || l2 == "S";
                if (firstIsLat == secondIsLat)
                    return false;
                lat = firstIsLat ? v1 : v2;
                lon = firstIsLat ? v2 : v1;
            }
            else if (letters.Count == 0)
            {
                if (numbers.Count == 2 && _current.Unit == eUnit.Meter && (Math.Abs(numbers[0]) > 360 || Math.Abs(numbers[1]) > 360))
                    return TryParseProjected(numbers[0], numbers[1], null, ref coordinate);
                int half = numbers.Count / 2;
                lat = Sexagesimal(numbers.Take(half).ToList());
                lon = Sexagesimal(numbers.Skip(half).ToList());
            }
            else
            {
                return false;
            }

            if (lat < -90 || lat > 90 || lon < -180 || lon > 180)
                return false;
            coordinate = new Coordinate(lat, lon);
            return true;
        }

        static bool TryParseProjected(double x, double y, int? zone, ref Coordinate coordinate)
        {
            double zoneLongitude = ZoneLongitude;
            if (zone.HasValue)
                zoneLongitude = zone.Value * 6 - 183;
            else if (_current.System == eCoordinatesystem.GK_Potsdam)
                zoneLongitude = Math.Floor(x / 1000000) * 3;
            else if (_current.System == eCoordinatesystem.Bundesmeldenetz)
                zoneLongitude = x < 300000 ? 10.5 : x < 600000 ? 13.5 : 16.5;
            var proj = _current.ProjectionAt(zoneLongitude);
            if (proj == null)
                return false;
            var c = proj.XY2LatLon(x, y);
            if (!Coordinate.IsCoordinateOk(c))
                return false;
            coordinate = c;
            return true;
        }

        #endregion
    }
}
