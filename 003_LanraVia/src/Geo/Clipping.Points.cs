using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    public static partial class Clipping
    {
        static IMarkPoint Between(IMarkPoint a, IMarkPoint b, double t)
        {
            if (t <= 0)
                return a;
            if (t >= 1)
                return b;
            return new Trackpoint { Lat = a.Lat + (b.Lat - a.Lat) * t, Lon = a.Lon + (b.Lon - a.Lon) * t, Alt = a.Alt + (b.Alt - a.Alt) * t };
        }

        /// <summary>
        /// The parts of the lines inside the area; a line leaving and coming back gives two.
        /// </summary>
        public static Segments ClipSegmentsAtTile(Segments segments, LocationArea area)
        {
            var result = new Segments();
            foreach (var s in segments)
            {
                var current = new Segment();
                if (s.Count == 1 && area.IsPointIn(s[0].Lat, s[0].Lon, 0))
                    current.Add(s[0]);
                for (int i = 0; i + 1 < s.Count; i++)
                {
                    var a = s[i];
                    var b = s[i + 1];
                    if (!ClipLine(a.Lat, a.Lon, b.Lat, b.Lon, area, out double t0, out double t1))
                    {
                        if (current.Count > 0)
                        {
                            result.Add(current);
                            current = new Segment();
                        }
                        continue;
                    }
                    if (current.Count == 0 || t0 > 0)
                    {
                        if (current.Count > 0)
                        {
                            result.Add(current);
                            current = new Segment();
                        }
                        current.Add(Between(a, b, t0));
                    }
                    current.Add(Between(a, b, t1));
                    if (t1 < 1)
                    {
                        result.Add(current);
                        current = new Segment();
                    }
                }
                if (current.Count > 0)
                    result.Add(current);
            }
            return result;
        }

        /// <summary>
        /// Area in km² of the polygon through the points (on a sphere, for areas not too large).
        /// </summary>
        public static double CalcAreaKm2(IEnumerable<IMarkPoint> points)
        {
            var list = points.ToList();
            if (list.Count < 3)
                return 0;
            double lat0 = list.Average(p => p.Lat) * Math.PI / 180;
            double sum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var a = list[i];
                var b = list[(i + 1) % list.Count];
                sum += (a.Lon * Math.Cos(lat0)) * b.Lat - (b.Lon * Math.Cos(lat0)) * a.Lat;
            }
            double m2 = Math.Abs(sum) / 2 * Calculations.MeterPerDegree * Calculations.MeterPerDegree;
            return m2 / 1e6;
        }
    }
}
