/*
 * Extension methods on IntPoint that clamp a point into a size or a rectangle, negate it and
 * measure the straight-line distance between two points.
 */
using System;
using System.Runtime.CompilerServices;


namespace Wj
{
	public static class IntPointExtensions
	{
		internal static object guard;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint ClampToSize(this IntPoint a, FwN b)
		{
			IntPoint result = default(IntPoint);
			// Each coordinate is clamped to the inclusive range from 0 up to the size bound: (-3,
			// 50) against Width 10 and UZP() 20 becomes (0, 20). The lower bound is applied first,
			// so a negative upper bound wins.
			result.X = IntPointExtensions.Min(IntPointExtensions.Max(0, a.X), b.Width);
			result.Y = Math.Min(IntPointExtensions.Max(0, a.Y), b.UZP());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint ClampToRectangle(this IntPoint a, qwJ b)
		{
			IntPoint result = default(IntPoint);
			result.X = IntPointExtensions.Min(Math.Max(b.X, a.X), b.Aag());
			result.Y = Math.Min(IntPointExtensions.Max(b.Y, a.Y), b.ca2());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint Negate(this IntPoint a)
		{
			IntPoint result = default(IntPoint);
			result.X = -a.X;
			result.Y = -a.Y;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DistanceTo(this IntPoint a, IntPoint b)
		{
			// The squares are summed in int before the square root; (0, 0) to (3, 4) gives 5.
			return Math.Sqrt((double)((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int Max(int a, int b)
		{
			return Math.Max(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int Min(int a, int b)
		{
			return Math.Min(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsGuardNull()
		{
			return IntPointExtensions.guard == null;
		}
	}
}
