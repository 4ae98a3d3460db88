/*
 * Creates the result array from the source with Y6L.sTk, passes it to qTu along with an area
 * covering the whole source, a zero offset and the options, and returns that array.
 */
using System.Runtime.CompilerServices;
using Wj;

namespace ErxWin.Imaging
{
	public static partial class ImageArrayTransform
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[,] TransformAll<T>(this object source, ept options) where T : struct
		{
			T[,] array = Y6L.sTk<T>(source);
			qwJ area = new qwJ(0, 0, Y6L.Width<T>(source), Y6L.KTb<T>(source));
			qTu<T>(source, area, array, default(IntPoint), options);
			return array;
		}
	}
}
