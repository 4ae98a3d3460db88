using System;
using System.Runtime.CompilerServices;


namespace Wj
{
    public struct Circle
    {
        public float CenterX;

        public float CenterY;

        public float Radius;

        internal static object guard;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public Qwb GetCenter()
        {
            return new Qwb(this.CenterX, this.CenterY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetCenter(Qwb center)
        {
            this.CenterX = center.X;
            this.CenterY = center.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle(float x, float y, float radius)
        {
            Circle.EnsureRuntime();
            this.CenterX = x;
            this.CenterY = y;
            this.Radius = radius;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public double GetArea()
        {
            // Radius is squared in float before widening, so large radii lose precision before
            // multiplying by pi.
            return this.Radius * this.Radius * Math.PI;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public double GetCircumference()
        {
            return 2f * this.Radius * Math.PI;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public float GetDiameter()
        {
            return 2f * this.Radius;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle(Qwb a, Qwb b, Qwb c)
        {
            Circle.EnsureRuntime();
            // Slopes of chords AB and BC. Equal X values give an infinite slope, and collinear
            // points make slopeBC equal slopeAB so the next line divides by zero.
            double slopeAB = (b.Y - a.Y) / (b.X - a.X);
            double slopeBC = (c.Y - b.Y) / (c.X - b.X);
            // Intersection of the perpendicular bisectors of AB and BC, solved for X. Example:
            // (0,0), (1,1), (2,0) give slopes 1 and -1, so centerX = (1·(-1)·0 + (-1)·1 - 1·3) /
            // (2·(-2)) = 1.
            double centerX = (slopeAB * slopeBC * (a.Y - c.Y) + slopeBC * (a.X + b.X) - slopeAB * (b.X + c.X)) / (2.0 * (slopeBC - slopeAB));
            // Uses the bisector of AB unless its slope is zero, because the formula divides by the
            // slope; in that case it falls back to BC. In the example, centerY = 1 - (1 - 0.5)/1 =
            // 0.5.
            double centerY = slopeAB != 0.0
                ? (a.Y + b.Y) / 2.0 - (centerX - (a.X + b.X) / 2.0) / slopeAB
                : (b.Y + c.Y) / 2.0 - (centerX - (b.X + c.X) / 2.0) / slopeBC;
            this.CenterX = (float)centerX;
            this.CenterY = (float)centerY;
            // Radius is measured to point a using the float-rounded center, so distances to b and
            // c may differ slightly.
            this.Radius = (float)Circle.Sqrt((this.CenterX - a.X) * (this.CenterX - a.X) + (this.CenterY - a.Y) * (this.CenterY - a.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DistanceTo(Qwb point)
        {
            // Unsigned distance to the circle's outline: points inside and outside both give
            // positive values, and a point on the outline gives 0.
            return Circle.Abs(Circle.Distance(this.GetCenter(), point) - this.Radius);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGuardNull()
        {
            return Circle.guard == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGuard()
        {
            return Circle.guard;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureRuntime()
        {
            RJo.KP9YRz();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Sqrt(double value)
        {
            return Math.Sqrt(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Distance(Qwb a, Qwb b)
        {
            return pwp.HhD(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Abs(double value)
        {
            return Math.Abs(value);
        }
    }
}
