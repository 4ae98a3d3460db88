using QvWpd;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wj
{
    /// <summary>
    /// Extension helpers for whole-number rectangles; every method returns a new value and leaves
    /// the receiver unchanged, since the rectangle is passed by value.
    /// </summary>
    public static class RectangleExtensions
    {
        #region Integer rectangle extensions

        /// <summary>
        /// Returns the area of the intersection of two rectangles relative to the smaller of their areas.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float OverlapRatio(this qwJ a, qwJ b)
        {
            // Converts both rectangles to the fractional type so the overlap math runs in float,
            // avoiding int overflow when multiplying large widths and heights.
            return RectangleFExtensions.OverlapRatio((Pwc)a, (Pwc)b);
        }
        /// <summary>
        /// Grows the rectangle by the margin on every side, so each dimension gains twice its
        /// margin: 10x10 at (5,5) with margins 2,3 becomes 14x16 at (3,2). Negative margins shrink
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ Expand(this qwJ a, int widthMargin, int heightMargin, FwN constrainToBounds = default(FwN))
        {
            qwJ result;
            {
                var inflated = new qwJ
                {
                    X = a.X - widthMargin,
                    Y = a.Y - heightMargin,
                    Width = a.Width + 2 * widthMargin,
                };
                inflated.gaV(a.La8() + 2 * heightMargin);
                result = inflated;

            }
            // A default size means no bounds were given, and the result is not clipped; otherwise
            // it is clipped to a rectangle of that size placed at the origin.
            if (!constrainToBounds.nZd())
                result.faa(new qwJ(default(IntPoint), constrainToBounds));

            return result;
        }


        /// <summary>
        /// The scale values are the extra fraction added, not a total factor: widthScale 0.5 turns
        /// width 100 into 150 and moves X left by 25, so the center stays put. Every part is
        /// truncated toward zero on its own, so the center can shift by one unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ ScaleBy(this qwJ a, double widthScale, double heightScale, FwN constrainToBounds = default(FwN))
        {
            qwJ result;
            {
                qwJ scaled = new qwJ
                {
                    X = (int)(a.X - a.Width * widthScale / 2.0),
                    Y = (int)(a.Y - a.La8() * heightScale / 2.0),
                    Width = (int)(a.Width + a.Width * widthScale),
                };
                scaled.gaV((int)(a.La8() + a.La8() * heightScale));
                result = scaled;
            }
            // Same rule as in Expand: a default size means no clipping.
            if (!constrainToBounds.nZd())
                result.faa(new qwJ(default(IntPoint), constrainToBounds));
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Area(this qwJ a)
        {
            // Int product; very large rectangles can overflow.
            return a.Width * a.La8();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint Center(this qwJ a)
        {
            // Integer division rounds down, so for odd sizes the center leans toward the top-left.
            return new IntPoint(a.X + a.Width / 2, a.Y + a.La8() / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint[] Corners(this qwJ a)
        {
            // Order is top-left, top-right, bottom-right, bottom-left, walking the outline
            // clockwise on screen.
            return new IntPoint[]
            {
                new IntPoint(a.X, a.Y),
                new IntPoint(a.Aag(), a.Y),
                new IntPoint(a.Aag(), a.ca2()),
                new IntPoint(a.X, a.ca2())
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmptyArea(this qwJ a)
        {
            // Only an exact zero counts as empty; negative sizes do not.
            if (a.Width == 0)
                return true;
            return a.La8() == 0;
        }

        /// <summary>
        /// Clips the rectangle to targetAspectRect. The ratio is taken from the rectangle before
        /// clipping, so a zero height gives an infinite or NaN ratio.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ ResizeToAspect(this qwJ rectangle, qwJ targetAspectRect, bool preserveSmallerThanTarget = false)
        {
            var targetRect = rectangle;
            targetRect.faa(targetAspectRect);

            // Compute the original rectangle's aspect ratio
            float targetAspectRatio = (float)rectangle.Width / rectangle.La8();

            // After clipping, one side is reduced so the ratio returns to the original one. With
            // ratio 2 clipped to 100x80, widthAdjustment is -60, so the height is reduced by 30 to
            // give 100x50.
            if (preserveSmallerThanTarget)
            {
                // Determine if the rectangle needs to be adjusted
                float widthAdjustment = targetRect.Width - targetRect.La8() * targetAspectRatio;
                float heightAdjustment = targetRect.La8() - targetRect.Width * (1f / targetAspectRatio);

                // Adjust to ensure the resized rectangle is smaller than or equal to the original
                if (widthAdjustment > 0)
                {
                    // Reduce width
                    targetRect.Width -= (int)Math.Round(widthAdjustment);
                }
                else
                {
                    // Reduce height
                    targetRect.gaV(targetRect.La8() - (int)Math.Round(heightAdjustment));
                }
            }
            return targetRect;


        }

        /// <summary>
        /// Clips the rectangle to a rectangle of the given size anchored at the origin, optionally trimming it back towards its original aspect ratio.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ ResizeToSize(this qwJ a, FwN targetAspectRect, bool preserveSmallerThanTarget = false)
        {
            return a.ResizeToAspect(new qwJ(0, 0, targetAspectRect.Width, targetAspectRect.UZP()), preserveSmallerThanTarget);
        }

        /// <summary>
        /// Adjust the position of the rectangle to be within the given bounds (can not modify the size)
        /// Returns true if the moved rectangle lies within the given bounds, false if the rectangle is too large to be fitted by moving it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryMoveWithin(this qwJ a, FwN bounds, out qwJ result)
        {
            // Pushes the rectangle right/down first, then left/up, so when it is too large the far
            // edge wins and the near edge ends below zero, which is the case reported as false.
            int moveLeft;
            int moveRight;

            moveLeft = 0;
            moveRight = 0;

            // Check the rectangle's left edge is within bounds
            if (a.X < 0)
            {
                moveRight = -a.X;
            }

            // Check the rectangle's top edge is within bounds
            int moveUp = 0;
            int moveDown = 0;
            if (a.Y < 0)
            {
                moveDown = -a.Y;
            }

            a.X += moveRight;
            a.Y += moveDown;

            // Check the rectangle's right edge is within bounds
            if (a.Aag() > bounds.Width)
            {
                moveLeft = bounds.Width - a.Aag();
            }

            // Check the rectangle's bottom edge is within bounds
            if (a.ca2() > bounds.UZP())
            {
                moveUp = bounds.UZP() - a.ca2();
            }

            a.X += moveLeft;
            a.Y += moveUp;

            // The result is returned even on failure, holding the last attempted position.
            result = a;

            if (a.X < 0 || a.Y < 0)
                return false;
            if (a.Aag() > bounds.Width || a.ca2() > bounds.UZP())
                return false;
            return true;
        }

        /// <summary>
        /// Gets the smallest rectangle, which completely contains (fits) all the rectangles in the set (a set of rects can always be repacked into a single rect at least as large, but it can of course be larger). 
        /// In other words, it is the tightest fitting axis-aligned bounding-box (AABB) of all the input rectangles.
        /// </summary>
        /// <param name="rectangles">The rectangles.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ BoundingBox(this IEnumerable<qwJ> rectangles)
        {

            // Starting values are 16-bit limits, so coordinates beyond that range are left out of
            // the bounds. An empty sequence gives an inverted box from max to min.
            int minX = Int16.MaxValue, minY = Int16.MaxValue, maxX = Int16.MinValue, maxY = Int16.MinValue;

            foreach (var others in rectangles)
            {
                if (others.paH() < minX)
                    minX = others.paH();
                if (others.kaB() < minY)
                    minY = others.kaB();
                if (others.Aag() > maxX)
                    maxX = others.Aag();
                if (others.ca2() > maxY)
                    maxY = others.ca2();
            }


            return qwJ.hai(minX, minY, maxX, maxY);
        }
        #endregion
    }


}
