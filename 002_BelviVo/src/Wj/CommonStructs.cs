using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Wj
{
	/// <summary>
	/// Хранит 2мерную Size вещественного типа
	/// </summary>
	public struct qwA
	{
		float _width;

		float _height;

		private static object _state;

		[MethodImpl(MethodImplOptions.NoInlining)]
public static qwA OZZ(qwA a, qwA b)
		{
			// Componentwise sum. There is no clamping, so results can be negative or infinite.
			return new qwA(a.Width + b.Width, a.bZG() + b.bZG());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public static qwA lZy(qwA a, qwA b)
		{
			// Componentwise difference, a minus b. A smaller a gives negative dimensions.
			return new qwA(a.Width - b.Width, a.bZG() - b.bZG());
		}

		#region Public constructors

		/// <summary>
		/// Copy constructor, which assigns both fields explicitly as a struct constructor must.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public qwA(qwA a)
		{
			InitializeRuntime();
			_height = a.bZG();
			_width = a.Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public qwA(float a, float b)
		{
			InitializeRuntime();
			_width = a;
			_height = b;
		}
		#endregion
		/// <summary>
		/// A unit size.
		/// </summary>
		public static readonly qwA YZn;

		#region Public members

		/// <summary>
		/// Returns a new Size based on this SizeF.
		/// </summary>
		/// <returns>A new Size based on this SizeF.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public Qwb IZL()
		{
			return ToSize(this);
		}

		/// <summary>
		/// Returns a new int Size based on this SizeF.
		/// </summary>
		/// <returns>A new int Size based on this SizeF.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public FwN qZv()
		{
			return ToIntSize(this);
		}

		/// <summary>
		/// Adds a SizeF to another SizeF.
		/// </summary>
		/// <param name="a">The SizeF on the left side of the operator.</param>
		/// <param name="b">The SizeF on the right side of the operator.</param>
		/// <returns>The SizeF that is the sum of the two sizes.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static qwA operator +(qwA a, qwA b)
		{
			return OZZ(a, b);
		}

		/// <summary>
		/// Subtracts a SizeF from another SizeF.
		/// </summary>
		/// <param name="a">The SizeF on the left side of the operator.</param>
		/// <param name="b">The SizeF on the right side of the operator.</param>
		/// <returns>The SizeF that is the difference of the two sizes.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static qwA operator -(qwA a, qwA b)
		{
			return Subtract(a, b);
		}

		/// <summary>
		/// Compares two SizeF objects.
		/// </summary>
		/// <param name="a">The SizeF object on the left side of the operator.</param>
		/// <param name="b">The SizeF object on the right side of the operator.</param>
		/// <returns>True if a and b are equal, otherwise false.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static bool operator ==(qwA a, qwA b)
		{
			// Exact float comparison with no tolerance. Width is checked first, and height only
			// when the widths match.
			if (a.Width != b.Width)
			{
				return false;
			}
			return a.bZG() == b.bZG();
		}

		/// <summary>
		/// Compares two SizeF objects.
		/// </summary>
		/// <param name="a">The SizeF object on the left side of the operator.</param>
		/// <param name="b">The SizeF object on the right side of the operator.</param>
		/// <returns>True if a and b are not equal, otherwise false.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static bool operator !=(qwA a, qwA b)
		{
			// Exact complement of ==, so NaN in either field makes two sizes unequal even to
			// themselves.
			if (a.Width != b.Width)
			{
				return true;
			}
			return !(a.bZG() == b.bZG());
		}

		/// <summary>
		/// Converts a SizeF to a Size.
		/// </summary>
		/// <param name="a">The SizeF to be converted.</param>
		/// <returns>The Size that results from the conversion.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static explicit operator Qwb(qwA a)
		{
			return new Qwb(a.Width, a.bZG());
		}

		/// <summary>
		/// Defines a property to get and set the width 
		/// of the SizeF.
		/// </summary>
		/// <value>A float that represents the width of the SizeF.</value>
		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
get
			{
				return _width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
set
			{
				_width = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static bool HasNoState()
		{
			return _state == null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static object GetState()
		{
			return _state;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static Qwb ToSize(qwA a)
		{
			return (Qwb)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
internal static FwN ToIntSize(qwA a)
		{
			return (FwN)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
internal static qwA Subtract(qwA a, qwA b)
		{
			return lZy(a, b);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void InitializeRuntime()
		{
			RJo.KP9YRz();
		}
		/// <summary>
		/// Defines a property to get or set the height 
		/// of the SizeF.
		/// </summary>
		/// <value>A float that represents the height of the SizeF.</value>
		[MethodImpl(MethodImplOptions.NoInlining)]
public float bZG()
		{
			return _height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public void fZM(float a)
		{
			_height = a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HZ3()
		{
			// True only when both dimensions are exactly zero. Negative or tiny non-zero values
			// count as not empty.
			if (_width != 0f)
			{
				return false;
			}
			return _height == 0f;
		}
		#endregion
		#region Object overrides

		/// <summary>
		/// Tests whether an Object is equivalent to this SizeF.
		/// </summary>
		/// <param name="a">The Object to test for size equality.</param>
		/// <returns>True if the Object has the same size properties as this SizeF.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public override bool Equals(object a)
		{
			if (!(a is qwA))
			{
				return false;
			}
			// Boxed objects of any other type, and null, are never equal to a qwA.
			return this == (qwA)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public override int GetHashCode()
		{
			// Truncates each dimension to int before XOR, so sizes that differ only in fractional
			// parts share a hash. That is consistent with == because equal floats truncate
			// equally, though equal width and height always hash to 0.
			return (int)_width ^ (int)_height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public static explicit operator FwN(qwA a)
		{
			// Casts each float to int by truncating toward zero: 2.9 x -1.7 becomes 2 x -1. Values
			// outside the int range give an unspecified result in unchecked context.
			return new FwN((int)a.Width, (int)a.bZG());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public override string ToString()
		{
			// Width and height are both formatted with the current culture, so the decimal
			// separator depends on the user's locale and the text is not meant for round-tripping.
			return (string)FormatString(GetString(19208), _width.ToString(CultureInfo.CurrentCulture), _height.ToString((IFormatProvider)GetCulture()));
		}
		#endregion
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static object GetString(int id)
		{
			return SJ0.Q903(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
internal static object GetCulture()
		{
			return CultureInfo.CurrentCulture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
internal static object FormatString(object format, object first, object second)
		{
			return String.Format((string)format, first, second);
		}
	}
	public static class vw9
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
public static float AZa(this qwA a)
		{
			// Area as width times height, in float. It is negative if exactly one dimension is
			// negative.
			return a.Width * a.bZG();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public static Pwc fZI(this qwA a)
		{
			return new Pwc(Qwb.naT, a);
		}
		/// <summary>
		/// Масштабирует размер.
		/// </summary>
		/// <param name="size"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static FwN Scale(this FwN size, float scale)
		{
			// Same truncating scale as TwX.Scale: (int)(7 * 0.5) gives 3. Having both extension
			// methods in scope for FwN makes an unqualified call ambiguous.
			FwN result = new FwN((int)((float)size.Width * scale), (int)((float)size.UZP() * scale));
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasNoState()
		{
			return _state == null;
		}

		internal static object _state;
	}
}
