using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanraVia.Geo.Astro
{
    /// <summary>
    /// Where the sun and the moon stand overhead and the line between day and night, by the
    /// low precision formulas of the astronomical almanac (about 0.01° for the sun, 0.3° for the
    /// moon).
    /// </summary>
    public static class DayNightTerminator
    {
        const double Rad = Math.PI / 180;

        static double Normalize(double degree)
        {
            return ((degree + 180) % 360 + 360) % 360 - 180;
        }

        /// <summary>
        /// The terminator at the time as points (X longitude, Y latitude) from west to east;
        /// sunZenith and moonZenith are the points under the sun and the moon. The moon's
        /// Altitude holds its phase, 0 (new) to 7 (waning crescent).
        /// </summary>
        public static List<PointF> CalcTerminator(DateTime utc, out Coordinate sunZenith, out Coordinate moonZenith)
        {
            double d = (utc.ToUniversalTime() - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
            double obliquity = (23.439 - 0.00000036 * d) * Rad;
            double gmst = (18.697374558 + 24.06570982441908 * d) * 15;

            // Sun
            double g = (357.529 + 0.98560028 * d) * Rad;
            double sunLon = 280.459 + 0.98564736 * d + 1.915 * Math.Sin(g) + 0.020 * Math.Sin(2 * g);
            double l = sunLon * Rad;
            double sunRa = Math.Atan2(Math.Cos(obliquity) * Math.Sin(l), Math.Cos(l)) / Rad;
            double sunDec = Math.Asin(Math.Sin(obliquity) * Math.Sin(l)) / Rad;
            sunZenith = new Coordinate(sunDec, Normalize(sunRa - gmst));

            // Moon
            double mm = (134.963 + 13.064993 * d) * Rad;
            double f = (93.272 + 13.229350 * d) * Rad;
            double moonLon = 218.316 + 13.176396 * d + 6.289 * Math.Sin(mm);
            double lm = moonLon * Rad;
            double bm = 5.128 * Math.Sin(f) * Rad;
            double moonRa = Math.Atan2(Math.Sin(lm) * Math.Cos(obliquity) - Math.Tan(bm) * Math.Sin(obliquity), Math.Cos(lm)) / Rad;
            double moonDec = Math.Asin(Math.Sin(bm) * Math.Cos(obliquity) + Math.Cos(bm) * Math.Sin(obliquity) * Math.Sin(lm)) / Rad;
            double elongation = ((moonLon - sunLon) % 360 + 360) % 360;
            moonZenith = new Coordinate(moonDec, Normalize(moonRa - gmst)) { Altitude = (int)Math.Round(elongation / 45) % 8 };

            // The terminator: where the sun stands on the horizon.
            var points = new List<PointF>();
            double tanDec = Math.Tan(sunDec * Rad);
            for (int lon = -180; lon <= 180; lon++)
            {
                double h = (lon - sunZenith.Longitude) * Rad;
                double lat = Math.Abs(tanDec) < 1e-9 ? 0 : Math.Atan(-Math.Cos(h) / tanDec) / Rad;
                points.Add(new PointF(lon, (float)lat));
            }
            return points;
        }
    }
}
