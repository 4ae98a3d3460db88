/*
 * Integer point with private x and y behind the X and Y properties. Conversions from a Qwb round
 * each coordinate by ceiling, midpoint-to-even rounding or truncation, then cast in a checked
 * context, so NaN or values outside the int range throw OverflowException. Arithmetic with FwN
 * adds or subtracts its Width and UZP(), and the operators reach the named methods through the
 * AddSize and SubtractSize helpers. Equality compares both coordinates, and a single int can be
 * unpacked into a point.
 */
using System;
using System.Runtime.CompilerServices;


namespace Wj
{
	public struct IntPoint
	{
		private int x;

		private int y;

		public static readonly IntPoint Empty;

		private static object guard;

		public int X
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

		public int Y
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
		public static IntPoint FromCeiling(Qwb point)
		{
			// Ceiling rounds toward positive infinity: 1.2 gives 2 and -1.7 gives -1.
			int px = checked((int)IntPoint.Ceiling(point.X));
			int py = checked((int)IntPoint.Ceiling(point.Y));
			return new IntPoint(px, py);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint FromRound(Qwb point)
		{
			// Math.Round sends midpoints to the even integer: 2.5 gives 2 and 3.5 gives 4.
			int px = checked((int)IntPoint.Round(point.X));
			int py = checked((int)IntPoint.Round(point.Y));
			return new IntPoint(px, py);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint FromTruncate(Qwb point)
		{
			// The cast truncates toward zero: 1.9 gives 1 and -1.9 gives -1.
			int px = checked((int)point.X);
			int py = checked((int)point.Y);
			return new IntPoint(px, py);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint Add(IntPoint a, FwN b)
		{
			return new IntPoint(a.X + b.Width, a.Y + b.UZP());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint Add(IntPoint a, IntPoint b)
		{
			return new IntPoint(a.X + b.X, a.Y + b.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint Subtract(IntPoint a, FwN b)
		{
			return new IntPoint(a.X - b.Width, a.Y - b.UZP());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator +(IntPoint a, FwN b)
		{
			return IntPoint.AddSize(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator +(IntPoint a, IntPoint b)
		{
			return IntPoint.Add(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator -(IntPoint a, FwN b)
		{
			return IntPoint.SubtractSize(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator FwN(IntPoint a)
		{
			return new FwN(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator Qwb(IntPoint a)
		{
			return new Qwb(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(IntPoint a, IntPoint b)
		{
			if (a.X != b.X)
			{
				return false;
			}
			return a.Y == b.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(IntPoint a, IntPoint b)
		{
			if (a.X != b.X)
			{
				return true;
			}
			return !(a.Y == b.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPoint(int packed)
		{
			IntPoint.EnsureRuntime();
			// The high 16 bits become y through an arithmetic shift that keeps the sign. The low
			// 16 bits become x, always 0 to 65535, so 196613 unpacks to x 5, y 3, and -1 unpacks
			// to x 65535, y -1.
			this.y = packed >> 16;
			this.x = (packed & 65535);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPoint(int x, int y)
		{
			RJo.KP9YRz();
			this.x = x;
			this.y = y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public bool IsEmpty()
		{
			// Empty is never assigned, so it holds the default (0, 0), the one point for which
			// this returns true.
			if (this.x != 0)
			{
				return false;
			}
			return this.y == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			if (!(a is IntPoint))
			{
				return false;
			}
			return this == (IntPoint)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR of the coordinates: (1, 2) and (2, 1) share a hash, and every (n, n) hashes to
			// 0.
			return this.x ^ this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(int dx, int dy)
		{
			// Mutates this value in place; called on a copy, such as one returned by a property,
			// it changes only that copy.
			this.x += dx;
			this.y += dy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Uses the same format string id as Pair<T>.ToString, so both print their two values
			// alike.
			return string.Format(SJ0.Q903(19010), this.x, this.y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double Ceiling(double value)
		{
			return Math.Ceiling(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsGuardNull()
		{
			return IntPoint.guard == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGuard()
		{
			return IntPoint.guard;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double Round(double value)
		{
			return Math.Round(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntPoint AddSize(IntPoint a, FwN b)
		{
			return IntPoint.Add(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntPoint SubtractSize(IntPoint a, FwN b)
		{
			return IntPoint.Subtract(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnsureRuntime()
		{
			RJo.KP9YRz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return SJ0.Q903(id);
		}
	}
}
