/*
 * Triplet holds three components X, Y and Z; its byte Encode copies them in order into the s3F
 * channels C0C, J0E and E0o with no colour conversion.
 */
using System.Runtime.CompilerServices;
using Wj;

namespace Galtevio;

public struct Triplet<T>(T x, T y, T z) : m3V<T>, g3t, G3P, h3n<T> where T : struct
{
	public T X = x;
	public T Y = y;
	public T Z = z;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return $"{X},{Y},{Z}";
	}

	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
	public static void Encode( Triplet<byte> a, ref s3F<byte> s )
	{
		s.C0C = a.X;
		s.J0E = a.Y;
		s.E0o = a.Z;
	}
}
