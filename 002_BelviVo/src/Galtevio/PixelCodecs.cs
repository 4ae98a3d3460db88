/*
 * Defines a single-value pixel struct and a hue/saturation/value pixel struct, plus extension
 * methods that convert whole pixel buffers between these and the s3F, H3X and Triplet pixel types.
 * Each per-pixel Encode or Decode takes a source pixel by value and writes a target pixel by ref.
 * That method is passed as a delegate to YpY.OTt, or to YpY.kTf when a qwJ progress callback is
 * given. The suffixed L, S, X, H and V methods only choose the source component type handed to
 * Y6d.XkR. The ImageTo* and To* methods dispatch on the input's runtime type and return null for
 * any type they do not list.
 */
using System.Runtime.CompilerServices;
using Wj;

namespace Galtevio;

/// <summary>
/// Wraps one value of T; the implicit conversions in both directions let a bare T and a
/// Luminance&lt;T&gt; be used in each other's place.
/// </summary>
public struct Luminance<T>(T value) : h3n<T>, G3P where T : struct
{
	public T Value = value;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator T(Luminance<T> a)
	{
		return a.Value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator Luminance<T>(T v)
	{
		return new Luminance<T>(v);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return $"{Value}";
	}

	/// <summary>
	/// Spreads the single value into all three s3F channels C0C, J0E and E0o, so luminance 90
	/// becomes 90,90,90.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Decode( Luminance<T> a, ref s3F<T> s )
	{
		s.E0o = a.Value;
		s.J0E = a.Value;
		s.C0C = a.Value;
	}

	/// <summary>
	/// Byte-only: copies the value into the three colour fields of H3X and always sets APg to 255,
	/// so 90 becomes 90,90,90,255.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Encode( Luminance<byte> a, ref H3X<byte> s )
	{
		s.tPf = a.Value;
		s.QPH = a.Value;
		s.LPn = a.Value;
		s.APg = 255;
	}
}

/// <summary>
/// For byte pixels, Encode treats Hue as half the angle in degrees because it is doubled before
/// use, and treats Saturation and Value as 0 to 255.
/// </summary>
public struct Hsv<T>(T hue, T saturation, T value) : m3V<T>, g3t, G3P, h3n<T> where T : struct
{
	public T Hue = hue;
	public T Saturation = saturation;
	public T Value = value;

	public override string ToString()
	{
		return $"{Hue},{Saturation},{Value}";
	}

	/// <summary>
	/// Integer HSV conversion by sixty-degree sector; byte operands promote to int, so vsat reaches
	/// at most 255*255 = 65025 without overflow, and only the final channel values are cast back to
	/// byte.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
	public static void Encode( Hsv<byte> a, ref s3F<byte> s )
	{
		// Zero saturation means grey: every channel equals Value and Hue is ignored.
		if( a.Saturation == 0 )
		{
			s.C0C = a.Value;
			s.J0E = a.Value;
			s.E0o = a.Value;
			return;
		}

		// Hue 0..255 becomes 0..510; hi is the sector index and hr the offset inside it, so any
		// Hue of 150 or more gives hi of at least 5 and lands in the default case.
		var hu = a.Hue * 2;
		var hi = hu / 60;
		var hr = hu % 60;
		// p is the floor channel, d falls and i rises across the sector, and vsat/255 is truncated
		// before the hr scaling; for example Hue 30, Saturation 255 and Value 200 give hu 60, hi
		// 1, hr 0 and vsat/255 200, so p 0, d 200, i 0, and case 1 writes 200,200,0.
		var vsat = a.Value * a.Saturation;
		var p = (byte)(a.Value - vsat / 255);
		var d = (byte)(a.Value - vsat / 255 * hr / 60);
		var i = (byte)(a.Value - vsat / 255 * (60 - hr) / 60);

		// Each sector puts Value in one channel, p in another and d or i in the third; the default
		// case covers every hi from 5 upward.
		switch( hi )
		{
		case 0:
			s.C0C = a.Value;
			s.J0E = i;
			s.E0o = p;
			break;
		case 1:
			s.C0C = d;
			s.J0E = a.Value;
			s.E0o = p;
			break;
		case 2:
			s.C0C = p;
			s.J0E = a.Value;
			s.E0o = i;
			break;
		case 3:
			s.C0C = p;
			s.J0E = d;
			s.E0o = a.Value;
			break;
		case 4:
			s.C0C = i;
			s.J0E = p;
			s.E0o = a.Value;
			break;
		default:
			s.C0C = a.Value;
			s.J0E = p;
			s.E0o = d;
			break;
		}
	}
}

/// <summary>
/// Single-pixel form of Hsv.Encode: starts from default(s3F&lt;byte&gt;), lets Encode fill it and
/// returns the filled value.
/// </summary>
public static class HsvExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
	public static s3F<byte> ToRgbPixel(this Hsv<byte> a)
	{
		var s = default(s3F<byte>);
		Hsv<byte>.Encode( a, ref s );
		return s;
	}
}

public static class Img
{
	/// <summary>
	/// Within each family the suffix picks the source component type given to Y6d.XkR: none for
	/// byte, 16 for short, 32 for int, _ for float, 64 for double; T sets the component type of the
	/// result.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<T>[,] L<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Luminance<byte>, Luminance<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<T>[,] L16<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Luminance<short>, Luminance<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<T>[,] L32<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Luminance<int>, Luminance<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<T>[,] L_<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Luminance<float>, Luminance<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<T>[,] L64<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Luminance<double>, Luminance<T>>(buffer);
	}

	/// <summary>
	/// Every named conversion comes as a pair: the overload without progress calls YpY.OTt, and the
	/// one with a qwJ calls YpY.kTf and passes the callback through, both receiving the same
	/// per-pixel method.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] LuminanceToRgb(this object buffer)
	{
		return YpY.OTt<Luminance<byte>, s3F<byte>>(buffer, Luminance<byte>.Decode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] LuminanceToRgb(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<Luminance<byte>, s3F<byte>>(buffer, Luminance<byte>.Decode, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] LuminanceToRgba(this object buffer)
	{
		return YpY.OTt<Luminance<byte>, H3X<byte>>(buffer, Luminance<byte>.Encode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] LuminanceToRgba(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<Luminance<byte>, H3X<byte>>(buffer, Luminance<byte>.Encode, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<T>[,] S<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<s3F<byte>, s3F<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<T>[,] S16<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<s3F<short>, s3F<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<T>[,] S32<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<s3F<int>, s3F<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<T>[,] S_<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<s3F<float>, s3F<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<T>[,] S64<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<s3F<double>, s3F<T>>(buffer);
	}

	/// <summary>
	/// RgbToRgba, RgbToLuminance and RgbToHsv pass s3F&lt;byte&gt;.o08, .i04 and .o0R,
	/// respectively, as the per-pixel step.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] RgbToRgba(this object buffer)
	{
		return YpY.OTt<s3F<byte>, H3X<byte>>(buffer, s3F<byte>.o08);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] RgbToRgba(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<s3F<byte>, H3X<byte>>(buffer, s3F<byte>.o08, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] RgbToLuminance(this object buffer)
	{
		return YpY.OTt<s3F<byte>, Luminance<byte>>(buffer, s3F<byte>.i04);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] RgbToLuminance(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<s3F<byte>, Luminance<byte>>(buffer, s3F<byte>.i04, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<byte>[,] RgbToHsv(this object buffer)
	{
		return YpY.OTt<s3F<byte>, Hsv<byte>>(buffer, s3F<byte>.o0R);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<byte>[,] RgbToHsv(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<s3F<byte>, Hsv<byte>>(buffer, s3F<byte>.o0R, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Triplet<T>[,] X<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Triplet<byte>, Triplet<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Triplet<T>[,] X16<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Triplet<short>, Triplet<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Triplet<T>[,] X32<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Triplet<int>, Triplet<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Triplet<T>[,] X_<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Triplet<float>, Triplet<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Triplet<T>[,] X64<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Triplet<double>, Triplet<T>>(buffer);
	}

	/// <summary>
	/// TripletToRgb is the one path here from Triplet buffers to s3F; the X family only hands
	/// Triplet types to Y6d.XkR.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] TripletToRgb(this object buffer)
	{
		return YpY.OTt<Triplet<byte>, s3F<byte>>(buffer, Triplet<byte>.Encode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] TripletToRgb(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<Triplet<byte>, s3F<byte>>(buffer, Triplet<byte>.Encode, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<T>[,] H<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<H3X<byte>, H3X<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<T>[,] H16<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<H3X<short>, H3X<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<T>[,] H32<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<H3X<int>, H3X<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<T>[,] H_<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<H3X<float>, H3X<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<T>[,] H64<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<H3X<double>, H3X<T>>(buffer);
	}

	/// <summary>
	/// RgbaToRgb and RgbaToLuminance use H3X&lt;byte&gt;.bPl and .UPQ, respectively, as the
	/// per-pixel step.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] RgbaToRgb(this object buffer)
	{
		return YpY.OTt<H3X<byte>, s3F<byte>>(buffer, H3X<byte>.bPl);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] RgbaToRgb(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<H3X<byte>, s3F<byte>>(buffer, H3X<byte>.bPl, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] RgbaToLuminance(this object buffer)
	{
		return YpY.OTt<H3X<byte>, Luminance<byte>>(buffer, H3X<byte>.UPQ);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] RgbaToLuminance(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<H3X<byte>, Luminance<byte>>(buffer, H3X<byte>.UPQ, progressFeedback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<T>[,] V<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Hsv<byte>, Hsv<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<T>[,] V16<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Hsv<short>, Hsv<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<T>[,] V32<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Hsv<int>, Hsv<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<T>[,] V_<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Hsv<float>, Hsv<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Hsv<T>[,] V64<T>(this object buffer) where T : struct
	{
		return Y6d.XkR<Hsv<double>, Hsv<T>>(buffer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] HsvToRgb(this object buffer)
	{
		return YpY.OTt<Hsv<byte>, s3F<byte>>(buffer, Hsv<byte>.Encode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] HsvToRgb(this object buffer, qwJ progressFeedback)
	{
		return YpY.kTf<Hsv<byte>, s3F<byte>>(buffer, Hsv<byte>.Encode, progressFeedback);
	}

	/// <summary>
	/// Matches a J19 wrapper of H3X, s3F or Luminance bytes, unwraps it with apa.XTw and converts
	/// to s3F&lt;byte&gt;; an s3F wrapper is only unwrapped, and any other input, null included,
	/// falls to the discard and yields null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] ImageToRgb(this object a)
	{
		return a switch
		{
			J19<H3X<byte>> h4 => apa.XTw<H3X<byte>>(h4).RgbaToRgb(),
			J19<s3F<byte>> s4 => apa.XTw<s3F<byte>>(s4),
			J19<Luminance<byte>> l4 => apa.XTw<Luminance<byte>>(l4).LuminanceToRgb(),
			_ => null
		};
	}

	/// <summary>
	/// Same dispatch aimed at H3X&lt;byte&gt;; luminance input goes through Luminance.Encode, so
	/// its APg is 255.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] ImageToRgba(this object a)
	{
		return a switch
		{
			J19<H3X<byte>> h4 => apa.XTw<H3X<byte>>(h4),
			J19<s3F<byte>> s4 => apa.XTw<s3F<byte>>(s4).RgbToRgba(),
			J19<Luminance<byte>> l4 => apa.XTw<Luminance<byte>>(l4).LuminanceToRgba(),
			_ => null
		};
	}

	/// <summary>
	/// Aimed at Luminance&lt;byte&gt;; a luminance wrapper is only unwrapped, not converted.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] ImageToLuminance(this object a)
	{
		return a switch
		{
			J19<H3X<byte>> h4 => apa.XTw<H3X<byte>>(h4).RgbaToLuminance(),
			J19<s3F<byte>> s4 => apa.XTw<s3F<byte>>(s4).RgbToLuminance(),
			J19<Luminance<byte>> l4 => apa.XTw<Luminance<byte>>(l4),
			_ => null
		};
	}

	/// <summary>
	/// Unlike the ImageTo* methods these match raw 2-D arrays; when the input already has the
	/// target type the same array instance is returned, so writes to the result also change the
	/// input.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static s3F<byte>[,] ToRgb(this object a)
	{
		return a switch
		{
			Luminance<byte>[,] l4 => l4.LuminanceToRgb(),
			H3X<byte>[,] h4 => h4.RgbaToRgb(),
			s3F<byte>[,] s4 => s4,
			_ => null
		};
	}

	/// <summary>
	/// Arrays with any other element type, such as Hsv or wider component types, give null rather
	/// than an exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static H3X<byte>[,] ToRgba(this object a)
	{
		return a switch
		{
			Luminance<byte>[,] l4 => l4.LuminanceToRgba(),
			H3X<byte>[,] h4 => h4,
			s3F<byte>[,] s4 => s4.RgbToRgba(),
			_ => null
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Luminance<byte>[,] ToLuminance(this object a)
	{
		return a switch
		{
			Luminance<byte>[,] l4 => l4,
			H3X<byte>[,] h4 => h4.RgbaToLuminance(),
			s3F<byte>[,] s4 => s4.RgbToLuminance(),
			_ => null
		};
	}
}
