/*
 * Extension helpers for the float rectangle Pwc, plus one that folds a sequence of integer qwJ
 * rectangles into a single qwJ. Every method takes its rectangle by value and returns a new value,
 * so callers' rectangles are never changed in place. The integer OverlapRatio in
 * RectangleExtensions casts both of its rectangles to Pwc and delegates to the OverlapRatio here.
 * The scaling helpers differ: ScaleUp, ScaleDown and Scale multiply position and size alike, while
 * ScaleBy grows the size and shifts the position to keep the centre fixed.
 */
using QvWpd;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wj
{
    public static class RectangleFExtensions
    {
        /// <summary>
        /// Moves the rectangle as little as possible to lie within the given size, and returns true if it then fits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryMoveInside(this Pwc realRect, qwA otherSize, out Pwc result)
        {
            Pwc r = realRect;

            // Negative offsets are cleared first, so the overflow check below sees the rectangle
            // after it has been pushed right and down.
            float moveRight = 0f;
            if (r.X < 0)
            {
                moveRight = -r.X;
            }
            float moveDown = 0f;
            if (r.Y < 0)
            {
                moveDown = -r.Y;
            }
            r.X += moveRight;
            r.Y += moveDown;

            // This second shift can push X or Y negative again, for example when the rectangle is
            // wider than otherSize.Width; the final checks catch that case and still hand back the
            // moved rectangle.
            float moveLeft = 0f;
            if (r.NI2() > otherSize.Width)
            {
                moveLeft = otherSize.Width - r.NI2();
            }
            float moveUp = 0f;
            if (r.PIR() > otherSize.bZG())
            {
                moveUp = otherSize.bZG() - r.PIR();
            }
            r.X += moveLeft;
            r.Y += moveUp;

            result = r;

            if (r.X < 0 || r.Y < 0) // too big to fix by moving
                return false;
            if (r.NI2() > otherSize.Width || r.PIR() > otherSize.bZG())
                return false;
            return true;

        }

        /// <summary>
        /// Returns the area of the intersection of two rectangles relative to the smaller of their areas.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float OverlapRatio(this Pwc rect, Pwc targetSize)
        {
            // The ratio is taken against the smaller area, so a small rectangle lying wholly
            // inside a large one gives 1. If the smaller area is zero, the float division returns
            // NaN or infinity rather than throwing.
            float rectArea = rect.Width * rect.FIY();
            float targetArea = targetSize.Width * targetSize.FIY();
            Pwc intersectionRect = Pwc.qI3(rect, targetSize);
            float intersectionArea = intersectionRect.Width * intersectionRect.FIY();
            float minArea = Math.Min(rectArea, targetArea);
            return intersectionArea / minArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Area(this Pwc a)
        {
            return a.Width * a.FIY();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb Center(this Pwc a)
        {
            // The half-extents are float divisions, so the centre is not rounded.
            return new Qwb(a.X + a.Width / 2, a.Y + a.FIY() / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Qwb[] Corners(this Pwc a)
        {
            // The corners start at (X, Y) and follow the edges in order, ending at (X, PIR()).
            return new Qwb[] { new Qwb(a.X, a.Y), new Qwb(a.NI2(), a.Y), new Qwb(a.NI2(), a.PIR()), new Qwb(a.X, a.PIR()) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmptyArea(this Pwc a)
        {
            // Only an exact zero counts as empty; a negative width or FIY() does not.
            if (a.Width == 0)
                return true;
            return a.FIY() == 0;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc ScaleUp(this Pwc rect, int exponent = 1, float factor = 2f)
        {
            Pwc returnThis = default(Pwc);
            // Pow gives factor raised to exponent, e.g. exponent 3 with factor 2 gives 8, and
            // exponent 0 gives 1, which returns an unchanged copy.
            float num = (float)Math.Pow((double)factor, (double)exponent);
            returnThis.X = rect.X * num;
            returnThis.Y = rect.Y * num;
            returnThis.Width = rect.Width * num;
            returnThis.VIJ(rect.FIY() * num);
            return returnThis;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc ScaleDown(this Pwc rect, int exponent = 1, float factor = 2f)
        {
            Pwc returnThis = default(Pwc);
            // The reciprocal of the power is used, e.g. exponent 2 with factor 2 multiplies
            // everything by 0.25.
            float num = 1f / (float)Math.Pow(factor, exponent);

            returnThis.Width = rect.Width * num;
            returnThis.VIJ(rect.FIY() * num);
            returnThis.X = rect.X * num;
            returnThis.Y = rect.Y * num;

            return returnThis;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc ScaleBy(this Pwc a, double widthScale, double heightScale, qwA constrainToBounds = default(qwA))
        {
            Pwc scaled = default(Pwc);

            // widthScale is the added fraction, not the final factor: width 100 with widthScale
            // 0.5 becomes 150, and X moves left by 25 so the centre stays put.
            scaled.Width = (float)(a.Width + a.Width * widthScale);

            scaled.X = (float)(a.X - a.Width * widthScale / 2.0);

            scaled.VIJ((float)(a.FIY() + a.FIY() * heightScale));
            scaled.Y = (float)(a.Y - a.FIY() * heightScale / 2.0);
            Pwc result = scaled;
            if (!constrainToBounds.HZ3())
                result.LIx(new Pwc(default(Qwb), constrainToBounds));
            return result;
        }
        /// <summary>
        /// Scales a rectangle by a specified factor.
        /// Its position and its size are all multiplied by the given scale factor.
        /// </summary>
        /// <param name="rect">The rectangle to scale.</param>
        /// <param name="scaleFactor">The scaling factor.</param>
        /// <returns>A new rectangle that is the result of scaling the input rectangle by the specified factor.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc Scale(this Pwc rect, float scaleFactor)
        {

            Pwc scaled = default(Pwc);


            scaled.Width = rect.Width * scaleFactor;
            // Unlike ScaleBy, the position is multiplied as well, so the rectangle also moves away
            // from or towards the origin.
            scaled.X = rect.X * scaleFactor;

            scaled.VIJ(rect.FIY() * scaleFactor);
            scaled.Y = rect.Y * scaleFactor;

            return scaled;

        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc MatchAspect(this Pwc rect, qwA otherSize, bool preserveSmallerThanTarget = true)
        {
            return rect.MatchAspectRatio(otherSize.Width / otherSize.bZG(), true);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Pwc MatchAspectRatio(this Pwc rectangle, float targetAspectRatio, bool preserveSmallerThanTarget = true)
        {
            // Sizes that keep one side and reach the target aspect ratio
            float newWidth = rectangle.FIY() * targetAspectRatio;
            // Worked case for a 100 by 50 rectangle with ratio 1: newWidth is 50 and newHeight is
            // 100.
            float newHeight = rectangle.Width * (1 / targetAspectRatio);

            // Relative change of area for each option
            float widthChange = Area(rectangle) / (newWidth * rectangle.FIY()) - 1f;
            // For that case widthChange is 5000/2500 - 1 = 1 and heightChange is 5000/10000 - 1 =
            // -0.5, so the height branch wins.
            float heightChange = Area(rectangle) / (newHeight * rectangle.Width);
            heightChange--;

            // Keep the option that changes the area least
            if (Math.Abs(widthChange) < Math.Abs(heightChange))
            {
                float diffX = 0;
                if (preserveSmallerThanTarget)
                {
                    // Center horizontally by adjusting X
                    diffX = -(newWidth - rectangle.Width) / 2;
                }
                // Without preserveSmallerThanTarget the left edge stays fixed and only the width
                // changes.
                return new Pwc(rectangle.X + diffX, rectangle.Y, newWidth, rectangle.FIY());
            }
            else
            {
                float diffY = 0;
                if (preserveSmallerThanTarget)
                {
                    // Center vertically by adjusting Y
                    diffY = -(newHeight - rectangle.FIY()) / 2;
                }
                return new Pwc(rectangle.X, rectangle.Y + diffY, rectangle.Width, newHeight);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qwJ EnclosingRectangle(this IEnumerable<qwJ> rectangles)
        {
            // The extremes start at the Int16 limits, so an empty sequence passes Int16.MaxValue
            // for both minima and Int16.MinValue for both maxima unchanged to qwJ.hai.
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
    }

}
