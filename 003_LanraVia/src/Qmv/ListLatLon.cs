using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Qmv
{
    /// <summary>
    /// The points of a line or polygon. A polygon with holes lists its rings one after the
    /// other; OuterInnerIdx holds the index where each ring starts.
    /// </summary>
    public class ListLatLon : List<LatLon>
    {
        public int[] OuterInnerIdx { get; set; }

        public BoundingBox Boundingbox
        {
            get
            {
                if (Count == 0)
                    return new BoundingBox();
                return new BoundingBox { X0 = this.Min(p => p.Lon), X1 = this.Max(p => p.Lon), Y0 = this.Min(p => p.Lat), Y1 = this.Max(p => p.Lat) };
            }
        }

        /// <summary>
        /// The middle of the bounding box.
        /// </summary>
        public LatLon Center
        {
            get
            {
                var bb = Boundingbox;
                return new LatLon { Lat = (bb.Y0 + bb.Y1) / 2, Lon = (bb.X0 + bb.X1) / 2 };
            }
        }

        /// <summary>
        /// Where to put the label: for an area the centre of the outer ring's box, for a line
        /// the middle point.
        /// </summary>
        public Coordinate LabelPoint(bool isArea)
        {
            if (Count == 0)
                return null;
            if (isArea)
                return new Coordinate(Center);
            return new Coordinate(this[Count / 2]);
        }

        /// <summary>
        /// Drops points closer than dLat/dLon to the previously kept one (the first and last
        /// point of each ring stay); removed is the number of points dropped.
        /// </summary>
        public void Reduce(double dLat, double dLon, out int removed)
        {
            removed = 0;
            if (Count < 3)
                return;
            var starts = OuterInnerIdx != null && OuterInnerIdx.Length > 0 ? OuterInnerIdx.ToList() : new List<int> { 0 };
            var result = new ListLatLon();
            var newStarts = new List<int>();
            for (int r = 0; r < starts.Count; r++)
            {
                int start = starts[r];
                int end = r + 1 < starts.Count ? starts[r + 1] : Count;
                newStarts.Add(result.Count);
                LatLon last = null;
                for (int i = start; i < end; i++)
                {
                    var p = this[i];
                    bool keep = last == null || i == end - 1 || Math.Abs(p.Lat - last.Lat) >= dLat || Math.Abs(p.Lon - last.Lon) >= dLon;
                    if (keep)
                    {
                        result.Add(p);
                        last = p;
                    }
                    else
                    {
                        removed++;
                    }
                }
            }
            Clear();
            AddRange(result);
            if (OuterInnerIdx != null)
                OuterInnerIdx = newStarts.ToArray();
        }
    }
}
