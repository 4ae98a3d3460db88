/*
 * Describes an ellipse by a center, a size and an angle in degrees, and derives one from 2×2
 * covariance data. The matrix overload checks the shape and passes three entries to the scalar
 * Fit, whose short form discards the out flag of the full form. The full form turns the
 * eigenvalues of the covariance matrix into a size and an angle. The explicit operators copy the
 * same three values to and from A1S.
 */
using System;
using System.Runtime.CompilerServices;


namespace Wj
{
	public partial struct Ellipse
	{
		public Qwb Center;

		public qwA Size;

		public float Angle;

		internal static object guard;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ellipse(Qwb center, qwA size, float angle = 0f)
		{
			Ellipse.EnsureRuntime();
			this.Center = center;
			this.Size = size;
			this.Angle = angle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator Ellipse(A1S a)
		{
			Ellipse result = default(Ellipse);
			result.Center = a.zcD;
			result.Size = a.fcj;
			result.Angle = a.Ocu;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator A1S(Ellipse a)
		{
			A1S result = default(A1S);
			result.zcD = a.Center;
			result.fcj = a.Size;
			result.Ocu = a.Angle;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse Fit(double[,] covMatrix, Qwb center = default(Qwb))
		{
			if (Ellipse.GetLength(covMatrix, 0) != 2)
			{
				// Both dimensions must be exactly 2; any other shape throws ArgumentException
				// before any element is read.
				throw new ArgumentException(SJ0.Q903(18838));
			}
			if (Ellipse.GetLength(covMatrix, 1) != 2)
			{
				throw new ArgumentException(SJ0.Q903(18838));
			}
			return Ellipse.Fit(covMatrix[0, 0], lWA(covMatrix, 0, 1), lWA(covMatrix, 1, 1), center);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse Fit(double varianceX, double covariance, double varianceY, Qwb center, out bool success)
		{
			double difference = varianceX - varianceY;
			double sum = varianceX + varianceY;
			// major and minor are the two eigenvalues of [[varianceX, covariance], [covariance,
			// varianceY]]; for 4, 0, 1 the root is 3, giving 4 and 1.
			double root = Math.Sqrt(difference * difference + 4.0 * covariance * covariance);
			double major = (sum + root) / 2.0;
			double minor = (sum - root) / 2.0;
			// Direction of the major axis, measured in radians. When difference is negative and
			// covariance is 0, the angle is a quarter turn.
			double angle = 0.5 * Math.Atan2(2.0 * covariance, difference);
			// The ellipse is returned even when this is false; a negative minor makes Math.Sqrt
			// return NaN for the second dimension.
			success = (major > 0.0 && minor > 0.0);
			Ellipse result = default(Ellipse);
			result.Center = center;
			qwA size = default(qwA);
			// Each axis is four times the square root of its eigenvalue, two standard deviations
			// either side of the center: the 4, 0, 1 example gives 8 and 4 at 0 degrees.
			size.Width = (float)Ellipse.SquareRoot(major) * 4f;
			size.fZM((float)Math.Sqrt(minor) * 4f);
			result.Size = size;
			result.Angle = (float)(angle * 180.0 / Math.PI);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse Fit(double varianceX, double covariance, double varianceY, Qwb center = default(Qwb))
		{
			bool success;
			return Ellipse.Fit(varianceX, covariance, varianceY, center, out success);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnsureRuntime()
		{
			RJo.KP9YRz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsGuardNull()
		{
			return Ellipse.guard == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGuard()
		{
			return Ellipse.guard;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetLength(object array, int dimension)
		{
			return ((Array)array).GetLength(dimension);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double SquareRoot(double value)
		{
			return Math.Sqrt(value);
		}
	}
}
