using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    public partial class Segments
    {
        public IMarkPoint FirstPoint => this.FirstOrDefault(s => s.Count > 0)?[0];

        /// <summary>
        /// The point of the index counted through all lines; null outside.
        /// </summary>
        public IMarkPoint GetPoint(int index)
        {
            if (index < 0)
                return null;
            foreach (var s in this)
            {
                if (index < s.Count)
                    return s[index];
                index -= s.Count;
            }
            return null;
        }

        /// <summary>
        /// Adds the point to the last line (a new line when there is none).
        /// </summary>
        public void AddPoint(IMarkPoint point)
        {
            if (Count == 0)
                Add(new Segment());
            this[Count - 1].Add(point);
        }

        /// <summary>
        /// All points in one line.
        /// </summary>
        public Segment AllJoined()
        {
            return new Segment(this.SelectMany(s => s));
        }

        public int HitPoint(Coordinate c, double radius)
        {
            int offset = 0;
            foreach (var s in this)
            {
                int i = s.HitPoint(c, radius);
                if (i >= 0)
                    return offset + i;
                offset += s.Count;
            }
            return -1;
        }

        public int HitLine(Coordinate c, double radius, bool nearest)
        {
            int offset = 0;
            foreach (var s in this)
            {
                int i = s.HitLine(c, radius, nearest);
                if (i >= 0)
                    return offset + i;
                offset += s.Count;
            }
            return -1;
        }

        public IEnumerable<IMarkPoint> GetPointsInArea(LocationArea area)
        {
            return this.SelectMany(s => s).Where(p => area.IsPointIn(p.Lat, p.Lon, 0));
        }

        /// <summary>
        /// Where to put the label: the middle point.
        /// </summary>
        public Coordinate LabelPoint()
        {
            int n = CountPoints;
            return n == 0 ? null : GetPoint(n / 2).Coordinate;
        }

        /// <summary>
        /// The lines without the points closer than minDistance (degrees) to the point kept
        /// before them; the first and last point of each line stay. outPoints is the count kept.
        /// </summary>
        public List<Segment> ReducedSimple(double minDistance, out int outPoints)
        {
            var result = new List<Segment>();
            outPoints = 0;
            double min2 = minDistance * minDistance;
            foreach (var s in this)
            {
                var r = new Segment();
                IMarkPoint last = null;
                for (int i = 0; i < s.Count; i++)
                {
                    var p = s[i];
                    if (last == null || i == s.Count - 1 || Math.Pow(p.Lat - last.Lat, 2) + Math.Pow(p.Lon - last.Lon, 2) >= min2)
                    {
                        r.Add(p);
                        last = p;
                    }
                }
                outPoints += r.Count;
                result.Add(r);
            }
            return result;
        }

        public Segments Reduced(double minDistance)
        {
            return new Segments(ReducedSimple(minDistance, out _));
        }

        /// <summary>
        /// The part from the point index on, as far as the length in metres reaches.
        /// </summary>
        public Segments ClipSegment(int startIndex, double lengthMeter)
        {
            var result = new Segments();
            var current = new Segment();
            double length = 0;
            IMarkPoint last = null;
            int index = 0;
            foreach (var s in this)
            {
                foreach (var p in s)
                {
                    if (index++ < Math.Max(0, startIndex))
                        continue;
                    if (last != null)
                        length += Calculations.CalcDistanceMeter(last.Coordinate, p.Coordinate);
                    current.Add(p);
                    last = p;
                    if (length > lengthMeter)
                    {
                        result.Add(current);
                        return result;
                    }
                }
                if (current.Count > 0)
                {
                    result.Add(current);
                    current = new Segment();
                }
            }
            return result;
        }

        /// <summary>
        /// Index of the point whose time is nearest to the point's time moved by the offset
        /// (seconds); diff is that time minus the found point's time, in seconds.
        /// </summary>
        public int ClosestPointTime(IMarkPoint point, int offsetSeconds, out int diff)
        {
            var time = point.Datetime.AddSeconds(offsetSeconds);
            int best = -1;
            double bestAbs = double.MaxValue;
            diff = int.MaxValue;
            for (int i = 0; i < CountPoints; i++)
            {
                double d = (time - GetPoint(i).Datetime).TotalSeconds;
                if (Math.Abs(d) < bestAbs)
                {
                    bestAbs = Math.Abs(d);
                    best = i;
                    diff = (int)Math.Round(d);
                }
            }
            return best;
        }

        /// <summary>
        /// Index of the point nearest to the point's position; diff is the found point's time
        /// minus the point's time, in seconds (the offset of the point's clock).
        /// </summary>
        public int ClosestPointPosition(IMarkPoint point, out int diff)
        {
            var all = AllJoined();
            int best = all.ClosestPoint(point.Coordinate, out _);
            diff = best < 0 ? int.MaxValue : (int)Math.Round((all[best].Datetime - point.Datetime).TotalSeconds);
            return best;
        }

        /// <summary>
        /// Puts the point where the track was diff seconds after (before, when negative) the
        /// point of the index, between it and its neighbour.
        /// </summary>
        public void InterpolateTime(IMarkPoint point, int index, int diff)
        {
            var a = GetPoint(index);
            if (a == null)
                return;
            var b = GetPoint(diff >= 0 ? index + 1 : index - 1);
            double span = b == null ? 0 : Math.Abs((b.Datetime - a.Datetime).TotalSeconds);
            double f = span > 0 ? Math.Min(1, Math.Abs(diff) / span) : 0;
            point.Lat = a.Lat + (b == null ? 0 : (b.Lat - a.Lat) * f);
            point.Lon = a.Lon + (b == null ? 0 : (b.Lon - a.Lon) * f);
            point.Alt = a.Alt + (b == null ? 0 : (b.Alt - a.Alt) * f);
        }
    }
}
