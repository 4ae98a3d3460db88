using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LanraVia.Geo;

namespace LanraVia.Gps
{
    /// <summary>
    /// Reads NMEA 0183 sentences: positions from RMC (time, position, speed, course, date) and
    /// GGA (time, position, fix, satellites, altitude).
    /// </summary>
    public static partial class NMEA
    {
        /// <summary>
        /// True for a line that is an NMEA sentence: "$" or "!", talker and type, fields, and a
        /// checksum that matches where one is given.
        /// </summary>
        public static bool IsNmea(string line)
        {
            line = line?.Trim();
            if (string.IsNullOrEmpty(line) || line.Length < 7 || (line[0] != '$' && line[0] != '!') || line.IndexOf(',') < 6)
                return false;
            int star = line.IndexOf('*');
            if (star < 0)
                return true;
            if (star + 3 > line.Length)
                return false;
            byte sum = 0;
            for (int i = 1; i < star; i++)
                sum ^= (byte)line[i];
            return int.TryParse(line.Substring(star + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int given) && given == sum;
        }

        static double Number(string s)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : double.NaN;
        }

        /// <summary>
        /// "4807.038","N" is 48° 07.038' north.
        /// </summary>
        static double Angle(string value, string hemisphere)
        {
            double v = Number(value);
            if (double.IsNaN(v))
                return double.NaN;
            double degrees = Math.Floor(v / 100);
            double result = degrees + (v - degrees * 100) / 60;
            return hemisphere == "S" || hemisphere == "W" ? -result : result;
        }

        static TimeSpan? Time(string hhmmss)
        {
            if (hhmmss == null || hhmmss.Length < 6)
                return null;
            double seconds = Number(hhmmss.Substring(4));
            if (!int.TryParse(hhmmss.Substring(0, 2), out int h) || !int.TryParse(hhmmss.Substring(2, 2), out int m) || double.IsNaN(seconds))
                return null;
            return new TimeSpan(0, h, m, 0).Add(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// The position of an RMC or GGA sentence (time UTC, speed km/h); null for other
        /// sentences and for sentences without a valid position.
        /// </summary>
        public static Coordinate ExtractNmeaGpsInfo(string line)
        {
            if (!IsNmea(line))
                return null;
            line = line.Trim();
            int star = line.IndexOf('*');
            string[] f = (star < 0 ? line : line.Substring(0, star)).Split(',');
            string type = f[0].Length >= 6 ? f[0].Substring(3, 3) : "";

            if (type == "RMC" && f.Length >= 10)
            {
                if (f[2] != "A")
                    return null;
                var c = new Coordinate(Angle(f[3], f[4]), Angle(f[5], f[6]));
                if (!c.IsOk)
                    return null;
                double knots = Number(f[7]);
                c.Speed = double.IsNaN(knots) ? 0 : knots * 1.852;
                double course = Number(f[8]);
                c.Course = double.IsNaN(course) ? 0 : course;
                var time = Time(f[1]);
                if (time.HasValue && DateTime.TryParseExact(f[9], "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime date))
                    c.Datetime = DateTime.SpecifyKind(date.Date + time.Value, DateTimeKind.Utc);
                c.More.Fix = Fix.GPS;
                return c;
            }

            if (type == "GGA" && f.Length >= 10)
            {
                int.TryParse(f[6], out int quality);
                if (quality == 0)
                    return null;
                var c = new Coordinate(Angle(f[2], f[3]), Angle(f[4], f[5]));
                if (!c.IsOk)
                    return null;
                int.TryParse(f[7], out int satellites);
                c.More.Satellites = satellites;
                double alt = Number(f[9]);
                c.Altitude = double.IsNaN(alt) ? 0 : alt;
                var time = Time(f[1]);
                if (time.HasValue)
                    c.Datetime = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc) + time.Value;
                c.More.Fix = quality == 2 ? Fix.FixDifferential3d : Fix.FixGps3d;
                return c;
            }
            return null;
        }

        /// <summary>
        /// The positions of the RMC sentences of an NMEA log, in order (GGA sentences add the
        /// altitude to the RMC position of the same time).
        /// </summary>
        public static List<Coordinate> ReadPositions(Stream stream)
        {
            var positions = new List<Coordinate>();
            var altitudes = new Dictionary<TimeSpan, double>();
            using (var reader = new StreamReader(stream, System.Text.Encoding.ASCII, false, 4096, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var c = ExtractNmeaGpsInfo(line);
                    if (c == null)
                        continue;
                    if (line.Length > 6 && line.Substring(3, 3) == "GGA")
                        altitudes[c.Datetime.TimeOfDay] = c.Altitude;
                    else
                        positions.Add(c);
                }
            }
            foreach (var p in positions)
                if (altitudes.TryGetValue(p.Datetime.TimeOfDay, out double alt))
                    p.Altitude = alt;
            return positions;
        }
    }
}
