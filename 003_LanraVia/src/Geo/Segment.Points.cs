using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    public partial class Segment
    {
        /// <summary>
        /// Route waypoint index of each track point (the last station at or before it).
        /// </summary>
        int[] _rwpIdx;

        static double Dist2(IMarkPoint p, Coordinate c)
        {
            double dlat = p.Lat - c.Latitude;
            double dlon = p.Lon - c.Longitude;
            return dlat * dlat + dlon * dlon;
        }

        /// <summary>
        /// Index of the first point within the radius (degrees) of the position; -1 when none.
        /// </summary>
        public int HitPoint(Coordinate c, double radius)
        {
            for (int i = 0; i < Count; i++)
                if (Dist2(this[i], c) <= radius * radius)
                    return i;
            return -1;
        }

        /// <summary>
        /// Index of the line piece (from that point to the next) passing within the radius
        /// (degrees) of the position: the nearest one with nearest, else the first; -1 when none.
        /// </summary>
        public int HitLine(Coordinate c, double radius, bool nearest)
        {
            int best = -1;
            double bestDist = double.MaxValue;
            for (int i = 0; i + 1 < Count; i++)
            {
                var a = this[i].Coordinate;
                var b = this[i + 1].Coordinate;
                var onLine = Calculations.FindClosestPoint(c, out _, a, b);
                double d = Math.Sqrt(Math.Pow(onLine.Latitude - c.Latitude, 2) + Math.Pow(onLine.Longitude - c.Longitude, 2));
                if (d > radius)
                    continue;
                if (!nearest)
                    return i;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Index of the point nearest to the position and its distance in metres; -1 when empty.
        /// </summary>
        public int ClosestPoint(Coordinate c, out double distanceMeter)
        {
            int best = -1;
            distanceMeter = double.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                double d = Calculations.CalcDistanceMeter(this[i].Coordinate, c);
                if (d < distanceMeter)
                {
                    distanceMeter = d;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// The points from start to end (both included).
        /// </summary>
        public Segment ExtractBreaks(int start, int end)
        {
            start = Math.Max(0, start);
            end = Math.Min(Count - 1, end);
            return end < start ? new Segment() : new Segment(GetRange(start, end - start + 1));
        }

        /// <summary>
        /// Notes for each point which of the stations (the route's waypoints) it follows.
        /// </summary>
        public void RecalcTrpIdx2RwpIdx(IEnumerable<IMarkPoint> stations)
        {
            _rwpIdx = new int[Count];
            var stationIdx = stations.Select(s => ClosestPoint(s.Coordinate, out _)).ToList();
            int current = 0;
            for (int i = 0; i < Count; i++)
            {
                while (current + 1 < stationIdx.Count && stationIdx[current + 1] <= i)
                    current++;
                _rwpIdx[i] = current;
            }
        }

        /// <summary>
        /// For each point the number (from 1) of the last station reached at it: 1 on the way
        /// from the first station to the second, 2 from the second on, and so on.
        /// </summary>
        public int[] GetTrpIdx2RwpIdx(IEnumerable<IMarkPoint> stations)
        {
            RecalcTrpIdx2RwpIdx(stations);
            return Enumerable.Range(0, Count).Select(GetNextRwpIdx).ToArray();
        }

        /// <summary>
        /// The area the points lie in.
        /// </summary>
        public LocationArea BoundingBox => new LocationArea(this);

        /// <summary>
        /// The index of the station the point leads to (after RecalcTrpIdx2RwpIdx).
        /// </summary>
        public int GetNextRwpIdx(int pointIdx)
        {
            if (_rwpIdx == null || pointIdx < 0 || pointIdx >= _rwpIdx.Length)
                return -1;
            return _rwpIdx[pointIdx] + 1;
        }

        /// <summary>
        /// The line cut into pieces of about the length (degrees), each as its start and end.
        /// </summary>
        public List<Tuple<Coordinate, Coordinate>> SubDivideDegree(double length)
        {
            var pieces = new List<Tuple<Coordinate, Coordinate>>();
            if (Count < 2 || length <= 0)
                return pieces;
            var start = this[0].Coordinate;
            double done = 0;
            for (int i = 1; i < Count; i++)
            {
                var a = this[i - 1].Coordinate;
                var b = this[i].Coordinate;
                double d = Math.Sqrt(Math.Pow(b.Latitude - a.Latitude, 2) + Math.Pow(b.Longitude - a.Longitude, 2));
                double pos = 0;
                while (d > 0 && done + (d - pos) >= length)
                {
                    pos += length - done;
                    double f = pos / d;
                    var cut = new Coordinate(a.Latitude + (b.Latitude - a.Latitude) * f, a.Longitude + (b.Longitude - a.Longitude) * f);
                    pieces.Add(Tuple.Create(start, cut));
                    start = cut;
                    done = 0;
                }
                done += d - pos;
            }
            if (done > 0)
                pieces.Add(Tuple.Create(start, this[Count - 1].Coordinate));
            return pieces;
        }
    }
}
