/*
 * Implements 2D point geometry over a float point struct Qwb and an integer IntPoint type. pwp
 * scales, clamps, adds, subtracts, measures and rotates single Qwb points. Hw1 runs
 * point-in-polygon tests, bounding boxes, centroids, axis-aligned-rectangle checks and
 * near-duplicate filtering on Qwb collections, and each of these has an IntPoint counterpart in
 * kww. kww also measures polylines and finds the point and heading at a given distance along one.
 * No method writes static state, and the one static field, Qwb.naT, is never assigned in the code
 * shown, so it keeps its default of (0,0).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Wj
{

    /// <summary>
    /// Extension methods on a single Qwb; each builds and returns a new Qwb (or IntPoint or
    /// distance) and leaves its inputs as they were.
    /// </summary>
    public static class pwp
    {
#region Thin methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb ph2(this Qwb point,  int exponent = 1, double factor = 2) {
            Qwb result = default(Qwb);
            // Scale is factor raised to exponent, so the defaults double the point; exponent 3
            // gives ×8 and exponent -1 gives ×0.5. The result is narrowed to float before it is
            // applied.
            float scale = (float)Math.Pow(factor, exponent);
            result.X = point.X * scale;
            result.Y = point.Y * scale;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb jh4(this Qwb point, int exponent = 1, double factor = 2)
        {
            Qwb result = default(Qwb);
            // Reciprocal of the ph2 scale, so jh4 undoes ph2 with the same arguments up to float
            // rounding; exponent 2, factor 2 gives ×0.25.
            float scale = (float)(1 / Math.Pow(factor, exponent));
            result.X = point.X * scale;
            result.Y = point.Y * scale;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint Vh8(this Qwb point)
        {
            IntPoint result = default(IntPoint);
            // The cast truncates toward zero, so (-1.7, 2.9) becomes (-1, 2); vhO below rounds
            // through IntPoint.FromRound instead.
            result.X = (int)point.X;
            result.Y = (int)point.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb dhV(this Qwb point, qwA size)
        {
            Qwb result = default(Qwb);
            // Clamps each coordinate into [0, size.Width] and [0, size.bZG()]; Math.Max runs
            // first, so if the upper limit is negative the result is that upper limit.
            result.X = Math.Min(Math.Max(0f, point.X), size.Width);
            result.Y = Math.Min(Math.Max(0f, point.Y), size.bZG());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb ShR(this Qwb point, Pwc bounds)
        {
            Qwb result = default(Qwb);
            // Clamps into [bounds.X, bounds.NI2()] horizontally and [bounds.Y, bounds.PIR()]
            // vertically; if a lower limit exceeds its upper limit, the outer Math.Min makes the
            // upper limit win.
            result.X = Math.Min(Math.Max(bounds.X, point.X), bounds.NI2());
            result.Y = Math.Min(Math.Max(bounds.Y, point.Y), bounds.PIR());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb Yhm(this Qwb point)
        {
            Qwb result = default(Qwb);
            result.X = -point.X;
            result.Y = -point.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb BhX(this Qwb first, Qwb second)
        {
            Qwb result = default(Qwb);
            result.X = (first.X + second.X);
            result.Y = (first.Y + second.Y);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb shU(this Qwb first, Qwb second)
        {
            Qwb result = default(Qwb);
            result.X = (first.X - second.X);
            result.Y = (first.Y - second.Y);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double HhD(this Qwb first, Qwb second)
        {
            // The squared terms are summed in float and only widened to double for the square
            // root.
            return Math.Sqrt((first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb chj(this Qwb point, double degrees, Qwb center)
        {
            // Standard 2D rotation about center. Rotating (1,0) by 90 degrees about (0,0) gives
            // (cos·1 − sin·0, sin·1 + cos·0) ≈ (0,1). With Y growing downward this shows on screen
            // as a clockwise turn.
            double radians = ((degrees) * (Math.PI / 180));
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);

            Qwb result = default(Qwb);

            result.X = ((float)(cos * (point.X - center.X) - sin * (point.Y - center.Y) + center.X));
            result.Y = ((float)(sin * (point.X - center.X) + cos * (point.Y - center.Y) + center.Y));

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb ghu(this Qwb point, double degrees)
        {
            // Rotates about Qwb.naT, which stays at its default (0,0), so this is rotation about
            // the origin.
            return chj(point, degrees, Qwb.naT);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint vhO(this Qwb point)
        {
            return IntPoint.FromRound(point);
        }


#endregion
    }


    /// <summary>
    /// Collection helpers for Qwb polygons and point sets; kww holds the same algorithms for
    /// IntPoint.
    /// </summary>
    public static class Hw1
    {
        //
        // Returns True, if the point (x, y) lies inside the polygon
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Nhq(this IList<Qwb> polygon, float x, float y)
        {
            bool result = false;
            Qwb p1, p2;

            // Fewer than three vertices encloses no area, so the answer is outside.
            if (polygon.Count < 3)
            {
                return result;
            }

            // Crossing-number test: each edge runs from the previous vertex to the current one,
            // starting with the closing edge from the last vertex back to the first.
            Qwb oldPoint = new Qwb(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int i = 0; i < polygon.Count; i++)
            {
                Qwb newPoint = new Qwb(polygon[i].X, polygon[i].Y);

                // Orders the edge ends so p1 has the smaller X, which makes p2.X − p1.X
                // non-negative in the comparison below.
                if (newPoint.X > oldPoint.X)
                {
                    p1 = oldPoint;
                    p2 = newPoint;
                }
                else
                {
                    p1 = newPoint;
                    p2 = oldPoint;
                }

                // The first clause holds only when x lies in the half-open span between the two
                // endpoint X values, so vertical edges never count and a shared vertex is counted
                // once. The second clause asks whether the edge's Y at column x is greater than y.
                // For the square (0,0),(10,0),(10,10),(0,10) and point (5,5), only edge
                // (10,10)→(0,10) passes: (5−10)·10 = −50 < 0·5 = 0. That gives one toggle and an
                // odd count, so the point is inside.
                if (newPoint.X < x == x <= oldPoint.X
                    && (y - p1.Y) * (p2.X - p1.X)
                     < (p2.Y - p1.Y) * (x - p1.X))
                {
                    result = !result;
                }
                oldPoint = newPoint;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc qhY(this IEnumerable<Qwb> polyPoints)
        {
            // An empty sequence returns Pwc.xZl rather than a box built from the MaxValue/MinValue
            // seeds.
            if (!polyPoints.Any())
            {
                return Pwc.xZl;
            }

            float left = float.MaxValue;
            float right = float.MinValue;
            float top = float.MaxValue;
            float bottom = float.MinValue;

            foreach (Qwb p in polyPoints)
            {
                if (p.X < left)
                {
                    left = p.X;
                }
                if (p.X > right)
                {
                    right = p.X;
                }
                if (p.Y < top)
                {
                    top = p.Y;
                }
                if (p.Y > bottom)
                {
                    bottom = p.Y;
                }
            }

            // Width and height are extents between extreme coordinates, so a single point gives a
            // zero-size box at that point.
            return new Pwc(left, top, right - left, bottom - top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb MhJ(this IEnumerable<Qwb> polyPoints)
        {
            Qwb mean = new Qwb();
            int count = 0;
            foreach(Qwb p in polyPoints)
            {
                mean.X += p.X;
                mean.Y += p.Y;
                count++;
            }
            // Arithmetic mean of the coordinates; an empty sequence leaves count at 0 and 0f/0
            // yields NaN for both coordinates.
            mean.X /= count;
            mean.Y /= count;
            return mean;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool who(this IEnumerable<Qwb> polyPoints)
        {
            // for quads only
            if (polyPoints.Count() != 4)
            {
                return false;
            }

            // Reports whether four points sit exactly on the four corners of their own bounding
            // box, meaning an axis-aligned rectangle. Exact float equality works here because
            // every box edge was copied from one of these same coordinates.
            Pwc box = polyPoints.qhY();
            bool tl = false, tr = false, br = false, bl = false;

            foreach(Qwb p in polyPoints)
            {
                if (box.JI8() == p.Y)
                {
                    if (box.X == p.X)
                    {
                        tl = true;
                    }
                    if (box.NI2() == p.X)
                    {
                        tr = true;
                    }
                }

                if (box.PIR() == p.Y)
                {
                    if (box.X == p.X)
                    {
                        bl = true;
                    }
                    if (box.NI2() == p.X)
                    {
                        br = true;
                    }
                }
            }

            // All four flags are required, so a repeated point leaves some corner unmatched and
            // the result is false.
            return tl && tr && br && bl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Qwb> MhE(this IEnumerable<Qwb> points, float threshold)
        {
            // Squared distances are compared so no square root is needed; the sign of threshold
            // does not matter once it is squared.
            float sqThresh = threshold * threshold;
            List<Qwb> snaps = new List<Qwb>();

            foreach (Qwb p in points)
            {
                bool shouldAdd = true;
                // Greedy filter in input order: a point is kept unless it lies strictly closer
                // than threshold to an already kept point. With threshold 2, points
                // (0,0),(1,1),(3,0) keep (0,0), drop (1,1) (distance² 2 < 4) and keep (3,0)
                // (distance² 9). Threshold 0 keeps every point, exact duplicates included.
                foreach (Qwb s in snaps)
                {
                    float dX = p.X - s.X;
                    float dY = p.Y - s.Y;

                    if (dX * dX + dY * dY < sqThresh)
                    {
                        shouldAdd = false;
                        break;
                    }
                }

                if (shouldAdd)
                {
                    snaps.Add(p);
                }
            }

            return snaps;
        }
    }


    /// <summary>
    /// IntPoint counterparts of the Hw1 helpers plus polyline measurement.
    /// </summary>
    public static class kww
    {
        //
        // Returns the length of a polyline in pixels
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double nhC(this IList<IntPoint> polyline)
        {
            double polylineLength = 0;

            // Sums DistanceTo over consecutive pairs, so a polyline of zero or one point has
            // length 0.
            for (int i = 1; i < polyline.Count; i++)
            {
                polylineLength += IntPointExtensions.DistanceTo(polyline[i - 1], polyline[i]);
            }

            return polylineLength;
        }

        //
        // Returns the point that lies on the first x pixels of the polyline, and the angle
        // at that point (in degrees). Pixels must be > 0
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint lhN(this IList<IntPoint> polyline, double pixels, out float angle)
        {
            double currentLength = 0;

            for (int i = 1; i < polyline.Count; i++)
            {
                IntPoint start = polyline[i - 1];
                IntPoint end = polyline[i];

                double segmentLength = IntPointExtensions.DistanceTo(start, end);
                // Stops at the first segment whose end passes the target. The comparison is
                // strict, so a distance that lands exactly on a vertex is placed at fraction 0 of
                // the following segment.
                if ((currentLength + segmentLength) > pixels)
                {
                    double segmentLengthDiv = IntPointExtensions.DistanceTo(start, end);
                    // Linear interpolation within the segment. If the first two segments each
                    // measure 10 and pixels is 15, the second segment is chosen with fraction (15
                    // − 10)/10 = 0.5, giving its midpoint.
                    double fraction = (pixels - currentLength) / segmentLengthDiv;
                    double px = (start.X + ((end.X - start.X) * fraction));
                    double py = (start.Y + ((end.Y - start.Y) * fraction));

                    // Heading of the segment containing the point, converted from radians, so it
                    // falls in (−180, 180].
                    angle = (float)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180 / Math.PI);

                    // Coordinates are truncated toward zero, not rounded.
                    return new IntPoint((int)px, (int)py);
                }

                currentLength += segmentLength;
            }

            // A distance at or beyond the total length, or a polyline with fewer than two points,
            // gives IntPoint.Empty and an angle of 0.
            angle = 0;
            return IntPoint.Empty;
        }

        //
        // Returns True, if the point (x, y) lies inside the polygon
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool rhW(this IList<IntPoint> polygon, float x, float y)
        {
            bool result = false;
            IntPoint p1, p2;

            // Same crossing-number test as Hw1.Nhq, applied to integer vertices.
            if (polygon.Count < 3)
            {
                return result;
            }

            IntPoint oldPoint = new IntPoint(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int i = 0; i < polygon.Count; i++)
            {
                IntPoint newPoint = new IntPoint(polygon[i].X, polygon[i].Y);

                if (newPoint.X > oldPoint.X)
                {
                    p1 = oldPoint;
                    p2 = newPoint;
                }
                else
                {
                    p1 = newPoint;
                    p2 = oldPoint;
                }

                // The Y difference on the right is formed in long, so subtracting two large ints
                // cannot wrap before it is multiplied.
                if (newPoint.X < x == x <= oldPoint.X
                    && (y - (long)p1.Y) * (p2.X - p1.X)
                     < ((long)p2.Y - (long)p1.Y) * (x - p1.X))
                {
                    result = !result;
                }
                oldPoint = newPoint;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ Ahe(this IEnumerable<IntPoint> polyPoints)
        {
            // Empty input returns qwJ.mae; otherwise this is the integer twin of Hw1.qhY.
            if (!polyPoints.Any())
            {
                return qwJ.mae;
            }

            int left = int.MaxValue;
            int right = int.MinValue;
            int top = int.MaxValue;
            int bottom = int.MinValue;

            foreach (IntPoint p in polyPoints)
            {
                if (p.X < left)
                {
                    left = p.X;
                }
                if (p.X > right)
                {
                    right = p.X;
                }
                if (p.Y < top)
                {
                    top = p.Y;
                }
                if (p.Y > bottom)
                {
                    bottom = p.Y;
                }
            }

            return new qwJ(left, top, right - left, bottom - top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb Qhz(this IEnumerable<IntPoint> polyPoints)
        {
            Qwb mean = new Qwb();
            int count = 0;
            foreach(IntPoint p in polyPoints)
            {
                mean.X += p.X;
                mean.Y += p.Y;
                count++;
            }
            // Integer coordinates are summed into float fields, so the mean can be fractional;
            // empty input divides by zero and gives NaN.
            mean.X /= count;
            mean.Y /= count;
            return mean;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool qa7(this IEnumerable<IntPoint> polyPoints)
        {
            // for quads only
            if (polyPoints.Count() != 4)
            {
                return false;
            }

            // Integer twin of Hw1.who, testing the points against the box from Ahe through X,
            // Aag(), kaB() and ca2().
            qwJ box = polyPoints.Ahe();
            bool tl = false, tr = false, br = false, bl = false;

            foreach(IntPoint p in polyPoints)
            {
                if (box.kaB() == p.Y)
                {
                    if (box.X == p.X)
                    {
                        tl = true;
                    }
                    if (box.Aag() == p.X)
                    {
                        tr = true;
                    }
                }

                if (box.ca2() == p.Y)
                {
                    if (box.X == p.X)
                    {
                        bl = true;
                    }
                    if (box.Aag() == p.X)
                    {
                        br = true;
                    }
                }
            }

            return tl && tr && br && bl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<IntPoint> Aa9(this IEnumerable<IntPoint> points, float threshold)
        {
            // Integer twin of Hw1.MhE; the squared integer distance is compared against the float
            // squared threshold.
            float sqThresh = threshold * threshold;
            List<IntPoint> snaps = new List<IntPoint>();

            foreach (IntPoint p in points)
            {
                bool shouldAdd = true;
                foreach (IntPoint s in snaps)
                {
                    int dX = p.X - s.X;
                    int dY = p.Y - s.Y;

                    if (dX * dX + dY * dY < sqThresh)
                    {
                        shouldAdd = false;
                        break;
                    }
                }

                if (shouldAdd)
                {
                    snaps.Add(p);
                }
            }

            return snaps;
        }
    }

    /// <summary>
    /// Mutable float point value; a default instance is (0,0).
    /// </summary>
    public struct Qwb
    {
        private float x;
        private float y;
        public static readonly Qwb naT;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb Ral(Qwb pt, qwA sz)
        {
            // Offsets the point by a qwA, taking the X offset from Width and the Y offset from
            // bZG(); jaQ subtracts the same amounts.
            return new Qwb((pt.X + sz.Width), (pt.Y + sz.bZG()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb jaQ(Qwb pt, qwA sz)
        {
            return new Qwb((pt.X - sz.Width), (pt.Y - sz.bZG()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb waF(Qwb pt, FwN sz)
        {
            // Same offsets as Ral/jaQ but for an FwN, whose Y offset comes from UZP().
            return new Qwb((pt.X + sz.Width), (pt.Y + sz.UZP()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb VaK(Qwb pt, FwN sz)
        {
            return new Qwb((pt.X - sz.Width), (pt.Y - sz.UZP()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb operator +(Qwb pt, qwA sz)
        {
            return Ral(pt, sz);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb operator -(Qwb pt, qwA sz)
        {
            return jaQ(pt, sz);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb operator +(Qwb pt, FwN sz)
        {
            return waF(pt, sz);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb operator -(Qwb pt, FwN sz)
        {
            return VaK(pt, sz);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Qwb left, Qwb right)
        {
            // Exact float comparison with no tolerance, so a coordinate that is NaN makes a point
            // unequal to itself.
            return left.X == right.X && left.Y == right.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Qwb left, Qwb right)
        {
            return left.X != right.X || left.Y != right.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Qwb(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool Jab()
        {
            // True only when both coordinates compare equal to zero, which also holds for negative
            // zero.
            return this.x == 0.0 && this.y == 0.0;
        }

        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.x;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.y;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.y = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // A boxed value of any other type is unequal; otherwise equality defers to the exact
            // == operator.
            if (!(obj is Qwb))
            {
                return false;
            }
            return this == (Qwb)obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Truncates each coordinate to int and XORs them. Points equal under == get equal
            // hashes, but (1,2) and (2,1) both hash to 3.
            return (int)this.x ^ (int)this.y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Gives text such as {X=1.5, Y=2}; the doubled braces are literal braces, and the
            // current culture chooses the decimal separator.
            return string.Format("{{{0}={1}, {2}={3}}}", "X", this.x.ToString(CultureInfo.CurrentCulture), "Y", this.y.ToString(CultureInfo.CurrentCulture));
        }
    }
}
