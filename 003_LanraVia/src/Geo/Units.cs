using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LanraVia.Geo
{
    /// <summary>
    /// Units of measure and the formatting of distances, altitudes, speeds, courses, areas,
    /// durations, sizes and numbers in the units the user chose (Init).
    /// </summary>
    public static class Units
    {
        public enum eSizeUnit
        {
            Auto,
            Byte,
            KB,
            MB,
            GB,
            MPixel
        }

        /// <summary>
        /// Units of coordinates (degrees, metres, pixels), of areas, and the general unit
        /// systems (metric, nautical, imperial). Several names stand for one unit.
        /// </summary>
        public enum eUnits
        {
            DEGREE = 0,
            DEGREES = DEGREE,
            Degree = DEGREE,
            typMeterDegree = DEGREE,
            OriginalData = DEGREE,
            METER = 1,
            UNITS = METER,
            Pixel = 2,
            pixel = Pixel,
            PICTUREPIXEL = 3,
            Bitmap = PICTUREPIXEL,
            WebTile = 4,
            Millimeter = 5,
            SquareMeter = 10,
            SquareKm = 11,
            Hectare = 12,
            SquareMile = 13,
            Metric = 272418,
            Nautical = 272520,
            Imperial = 272656
        }

        public const double MeterPerFoot = 0.3048;
        public const double MeterPerMile = 1609.344;
        public const double MeterPerNauticalMile = 1852;
        public const double KgPerPound = 0.45359237;

        static eUnits _general = eUnits.Metric;
        static eUnits _area = eUnits.Hectare;

        /// <summary>
        /// The unit system in use (Metric, Nautical or Imperial).
        /// </summary>
        public static eUnits GeneralUnits => _general;

        /// <summary>
        /// The unit of areas in use.
        /// </summary>
        public static eUnits AreaUnits => _area;

        /// <summary>
        /// Chooses the unit system, or (for an area unit) the unit of areas.
        /// </summary>
        public static void Init(eUnits unit)
        {
            switch (unit)
            {
                case eUnits.Metric:
                case eUnits.Nautical:
                case eUnits.Imperial:
                    _general = unit;
                    break;
                case eUnits.SquareMeter:
                case eUnits.SquareKm:
                case eUnits.Hectare:
                case eUnits.SquareMile:
                    _area = unit;
                    break;
            }
        }

        static CultureInfo Culture => CultureInfo.CurrentCulture;

        static string Number(double value, int decimals)
        {
            return value.ToString("N" + decimals, Culture);
        }

        #region distance, altitude, speed

        /// <summary>
        /// A distance given in metres, in the unit system in use: m or km, ft or mi, m or NM.
        /// </summary>
        public static string ToStringDist(double meters, bool noUnit = false, bool exact = false, bool smallUnit = false, bool bigUnit = false)
        {
            if (double.IsNaN(meters))
                return "";

            double value;
            string unit;
            bool small;
            switch (_general)
            {
                case eUnits.Imperial:
                    small = smallUnit || (!bigUnit && Math.Abs(meters) < 0.1 * MeterPerMile);
                    value = small ? meters / MeterPerFoot : meters / MeterPerMile;
                    unit = small ? "ft" : "mi";
                    break;
                case eUnits.Nautical:
                    small = smallUnit || (!bigUnit && Math.Abs(meters) < 0.1 * MeterPerNauticalMile);
                    value = small ? meters : meters / MeterPerNauticalMile;
                    unit = small ? "m" : "NM";
                    break;
                default:
                    small = smallUnit || (!bigUnit && Math.Abs(meters) < 1000);
                    value = small ? meters : meters / 1000;
                    unit = small ? "m" : "km";
                    break;
            }

            double abs = Math.Abs(value);
            int decimals = small ? 0 : abs < 10 ? 2 : abs < 100 ? 1 : 0;
            if (exact)
                decimals += 2;
            string text = Number(value, decimals);
            return noUnit ? text : text + " " + unit;
        }

        /// <summary>
        /// An altitude given in metres, in m or (imperial) ft.
        /// </summary>
        public static string ToStringAlt(double meters, bool noUnit = false, bool withSign = false)
        {
            if (double.IsNaN(meters))
                return "";
            bool feet = _general == eUnits.Imperial;
            double value = feet ? meters / MeterPerFoot : meters;
            string text = Number(value, 0);
            if (withSign && value > 0.5)
                text = "+" + text;
            return noUnit ? text : text + (feet ? " ft" : " m");
        }

        /// <summary>
        /// Metres, whatever the unit system.
        /// </summary>
        public static string ToStringMetre(double meters)
        {
            return double.IsNaN(meters) ? "" : Number(meters, 1) + " m";
        }

        /// <summary>
        /// A speed given in km/h, in km/h, mph or kn.
        /// </summary>
        public static string ToStringSpeed(double kmh, bool noUnit = false, bool exact = false)
        {
            if (double.IsNaN(kmh))
                return "";
            double value;
            string unit;
            switch (_general)
            {
                case eUnits.Imperial:
                    value = kmh * 1000 / MeterPerMile;
                    unit = "mph";
                    break;
                case eUnits.Nautical:
                    value = kmh * 1000 / MeterPerNauticalMile;
                    unit = "kn";
                    break;
                default:
                    value = kmh;
                    unit = "km/h";
                    break;
            }
            string text = Number(value, exact || Math.Abs(value) < 10 ? 1 : 0);
            return noUnit ? text : text + " " + unit;
        }

        /// <summary>
        /// The unit of lengths such as vehicle dimensions: "m", or "ft" in imperial units.
        /// </summary>
        public static string GetUserLengthUnit()
        {
            return _general == eUnits.Imperial ? "ft" : "m";
        }

        /// <summary>
        /// The unit of weights: "t", or "lb" in imperial units.
        /// </summary>
        public static string GetUserWeightUnit()
        {
            return _general == eUnits.Imperial ? "lb" : "t";
        }

        static double FactorToBase(string unit)
        {
            switch (unit)
            {
                case "ft": return MeterPerFoot;
                case "mi": return MeterPerMile;
                case "NM": return MeterPerNauticalMile;
                case "km": return 1000;
                case "lb": return KgPerPound / 1000;
                default: return 1;
            }
        }

        /// <summary>
        /// A value in metres (or tonnes) shown in the given unit ("m", "ft", "t", "lb", ...).
        /// </summary>
        public static string ToStringUnit(double value, string unit)
        {
            return Number(value / FactorToBase(unit), 2) + " " + unit;
        }

        /// <summary>
        /// Reads a number in the given unit (any unit text after it is ignored) and returns it
        /// in metres (or tonnes).
        /// </summary>
        public static bool ParseUnit(string text, string unit, out double value)
        {
            value = 0;
            if (!TryParseLeadingNumber(text, out double number))
                return false;
            value = number * FactorToBase(unit);
            return true;
        }

        /// <summary>
        /// Reads an altitude in the unit in use and returns it in metres.
        /// </summary>
        public static bool ParseAlt(string text, out double meters)
        {
            meters = 0;
            if (!TryParseLeadingNumber(text, out double number))
                return false;
            meters = _general == eUnits.Imperial ? number * MeterPerFoot : number;
            return true;
        }

        static bool TryParseLeadingNumber(string text, out double number)
        {
            number = 0;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            var m = Regex.Match(text.Trim(), @"^[-+]?[0-9]+([.,][0-9]+)?");
            if (!m.Success)
                return false;
            number = StringToDouble(m.Value);
            return !double.IsNaN(number);
        }

        #endregion

        #region course

        static readonly string[] _windrose = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };

        static double NormalizeCourse(double course)
        {
            return (course % 360 + 360) % 360;
        }

        /// <summary>
        /// Degrees 0..359 with the degree sign.
        /// </summary>
        public static string ToStringCourse(double course)
        {
            if (double.IsNaN(course))
                return "";
            return ((int)Math.Round(NormalizeCourse(course)) % 360).ToString(Culture) + "°";
        }

        /// <summary>
        /// The point of the 16-point compass rose nearest to the course.
        /// </summary>
        public static string ToStringCourseWindrose(double course)
        {
            if (double.IsNaN(course))
                return "";
            return _windrose[(int)Math.Round(NormalizeCourse(course) / 22.5) % 16];
        }

        /// <summary>
        /// Distance and course, with the compass point when windrose is set.
        /// </summary>
        public static string ToStringDistCourse(double meters, double course, bool windrose)
        {
            string text = ToStringDist(meters) + " " + ToStringCourse(course);
            return windrose ? text + " " + ToStringCourseWindrose(course) : text;
        }

        #endregion

        #region area, scale

        /// <summary>
        /// An area given in square metres, in the area unit in use.
        /// </summary>
        public static string ToStringArea(double squareMeters)
        {
            switch (_area)
            {
                case eUnits.SquareMeter:
                    return Number(squareMeters, 0) + " m²";
                case eUnits.SquareKm:
                    return Number(squareMeters / 1e6, 3) + " km²";
                case eUnits.SquareMile:
                    return Number(squareMeters / (MeterPerMile * MeterPerMile), 3) + " mi²";
                default:
                    return Number(squareMeters / 1e4, 2) + " ha";
            }
        }

        /// <summary>
        /// "1:25,000" (with the group separator of the culture).
        /// </summary>
        public static string ToStringMapscale(int scale)
        {
            return "1:" + FormatInt1000(scale);
        }

        /// <summary>
        /// What one centimetre on the map is on the ground, e.g. "1 cm = 250 m".
        /// </summary>
        public static string MapScaleLegend(int scale)
        {
            return "1 cm = " + ToStringDist(scale / 100d);
        }

        #endregion

        #region time

        /// <summary>
        /// "hh:mm:ss" (with the days before it, "2d 03:04:05"); short: "h:mm h" or "m:ss min".
        /// </summary>
        public static string ToStringDuration(TimeSpan duration, bool shortFormat = false)
        {
            string sign = duration < TimeSpan.Zero ? "-" : "";
            duration = duration.Duration();
            if (shortFormat)
            {
                if (duration.TotalHours >= 1)
                    return $"{sign}{(long)duration.TotalHours}:{duration.Minutes:00} h";
                return $"{sign}{duration.Minutes}:{duration.Seconds:00} min";
            }
            string time = $"{duration.Hours:00}:{duration.Minutes:00}:{duration.Seconds:00}";
            return duration.Days > 0 ? $"{sign}{duration.Days}d {time}" : sign + time;
        }

        public static string ToStringDuration(double seconds, bool shortFormat = false)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
                return "";
            return ToStringDuration(TimeSpan.FromSeconds(Math.Round(seconds)), shortFormat);
        }

        /// <summary>
        /// A time (UTC or local) as local time in the user's culture.
        /// </summary>
        public static string ToStringDateTimeUser(DateTime datetime)
        {
            if (datetime == default(DateTime))
                return "";
            return datetime.ToLocalTime().ToString("g", Culture);
        }

        /// <summary>
        /// The offset of the time zone looked up for the coordinate, e.g. "UTC+1" or "UTC+5:30";
        /// without one the mean solar time offset at its longitude in whole hours.
        /// </summary>
        public static string ToStringTimeOffset(Coordinate coordinate)
        {
            if (!Coordinate.IsCoordinateOk(coordinate))
                return "";
            TimeSpan offset = coordinate.More.TimeOffset ?? TimeSpan.FromHours(Math.Round(coordinate.Longitude / 15));
            if (offset == TimeSpan.Zero)
                return "UTC";
            string text = (offset < TimeSpan.Zero ? "-" : "+") + Math.Abs(offset.Hours).ToString(CultureInfo.InvariantCulture);
            if (offset.Minutes != 0)
                text += ":" + Math.Abs(offset.Minutes).ToString("00", CultureInfo.InvariantCulture);
            return "UTC" + text;
        }

        #endregion

        #region coordinates

        public static string ToStringCoo(Coordinate coordinate)
        {
            return Coordinatesystems.ToStringCoo(coordinate);
        }

        /// <summary>
        /// Position and altitude.
        /// </summary>
        public static string ToStringLocation(Coordinate coordinate)
        {
            if (!Coordinate.IsCoordinateOk(coordinate))
                return "";
            return ToStringCoo(coordinate) + ", " + ToStringAlt(coordinate.Altitude);
        }

        #endregion

        #region numbers, sizes

        /// <summary>
        /// Five decimals with a decimal point, whatever the culture.
        /// </summary>
        public static string FormatDouble5US(double value)
        {
            return value.ToString("0.00000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An integer with the group separator of the culture ("1,234,567").
        /// </summary>
        public static string FormatInt1000(this long value)
        {
            return value.ToString("#,0", Culture);
        }

        public static string FormatInt1000(this int value)
        {
            return FormatInt1000((long)value);
        }

        /// <summary>
        /// The numeric format ("D3") that pads running numbers up to count to one width.
        /// </summary>
        public static string FormatLeadingZeros(int count)
        {
            return "D" + Math.Max(1, Math.Abs(count).ToString(CultureInfo.InvariantCulture).Length);
        }

        /// <summary>
        /// A size in bytes in B, KB, MB or GB (steps of 1024, or of 1000 with decimalSteps);
        /// MPixel gives a pixel count in megapixels.
        /// </summary>
        public static string FormatSizeMem(double size, eSizeUnit unit = eSizeUnit.Auto, bool decimalSteps = false)
        {
            double step = decimalSteps ? 1000 : 1024;
            if (unit == eSizeUnit.MPixel)
                return Number(size / 1e6, 1) + " MP";
            if (unit == eSizeUnit.Auto)
            {
                unit = eSizeUnit.Byte;
                while (unit < eSizeUnit.GB && Math.Abs(size) >= Math.Pow(step, (int)unit))
                    unit++;
            }
            double value = size / Math.Pow(step, (int)unit - 1);
            string[] names = { "", "B", "KB", "MB", "GB" };
            return Number(value, unit == eSizeUnit.Byte ? 0 : 1) + " " + names[(int)unit];
        }

        /// <summary>
        /// Reads a number written with a decimal point or a decimal comma (and no group
        /// separators); NaN when it does not parse.
        /// </summary>
        public static double StringToDouble(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return double.NaN;
            string s = text.Trim().Replace(',', '.');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : double.NaN;
        }

        /// <summary>
        /// Reads an integer; 0 when it does not parse.
        /// </summary>
        public static int StringToInt(string text)
        {
            return int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        #endregion
    }
}
