/*
 * Models a circle as float center coordinates and a radius, built directly or from three points on
 * its outline. Area, circumference and diameter are computed from Radius on each call, and
 * GetCenter and SetCenter pack and unpack the two center floats as a Qwb. Both constructors call
 * EnsureRuntime before assigning any field.
 */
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
            // Radius * Radius is computed in float and only then widened to double for Math.PI; a
            // radius of 2 gives about 12.566.
            return this.Radius * this.Radius * Math.PI;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public double GetCircumference()
        {
            // 2f * Radius also stays float until Math.PI widens it; a radius of 1.5 gives about
            // 9.425.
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
            // Intersection of the perpendicular bisectors of AB and BC, solved with determinants so
            // vertical chords are handled; collinear points make d zero. Example: (0,0), (1,1),
            // (2,0) give d = -4, centerX = 1 and centerY = 0.
            double d = 2.0 * ((double)a.X * (b.Y - c.Y) + (double)b.X * (c.Y - a.Y) + (double)c.X * (a.Y - b.Y));
            double sqA = (double)a.X * a.X + (double)a.Y * a.Y;
            double sqB = (double)b.X * b.X + (double)b.Y * b.Y;
            double sqC = (double)c.X * c.X + (double)c.Y * c.Y;
            double centerX = (sqA * (b.Y - c.Y) + sqB * (c.Y - a.Y) + sqC * (a.Y - b.Y)) / d;
            double centerY = (sqA * (c.X - b.X) + sqB * (a.X - c.X) + sqC * (b.X - a.X)) / d;
            // When d is zero, double division does not throw, so the center becomes infinite or
            // NaN and the radius follows.
            this.CenterX = (float)centerX;
            this.CenterY = (float)centerY;
            // The radius is measured from the center after it has been rounded to float, so it
            // fits the stored fields; the example above gives 1.
            this.Radius = (float)Circle.Sqrt((this.CenterX - a.X) * (this.CenterX - a.X) + (this.CenterY - a.Y) * (this.CenterY - a.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DistanceTo(Qwb point)
        {
            // Gap between the point and the outline: Radius is subtracted from the Distance value
            // and the sign is dropped. A value of 0 means on the circle, and values of 1 and 3
            // with radius 2 both give 1.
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
