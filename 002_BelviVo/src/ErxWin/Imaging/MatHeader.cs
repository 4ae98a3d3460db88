/*
 * Describes a block of pixel memory by data pointer, row step, rows and columns, and packs the
 * depth and channel count into one private type code. Create builds it with no reference count;
 * Depth and ElementSize unpack that code.
 */
using System.Runtime.CompilerServices;

namespace ErxWin.Imaging
{
	public partial struct MatHeader
	{
		private int type;

		public int Step;

		private unsafe int* refCount;

		private int headerRefCount;

		public nint Data;

		public int Rows;

		public int Cols;

		public dbL Depth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (dbL)DepthOf(type);
			}
		}

		public int ElementSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The low three bits hold the depth and the bits from 3 up hold channels minus
				// one; because + binds tighter than <<, the channel count is shifted left by two
				// bits of 0xBA50 that the depth selects.
				return ((type & 0xFF8) >> 3) + 1 << ((0xBA50 >> DepthOf(type) * 2) & 3);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe MatHeader Create(nint data, int cols, int rows, int step, dbL depth, int channels)
		{
			// (channels - 1) << 3 goes above the depth bits; only the low three bits of depth are
			// kept.
			int typeCode = DepthOf((int)depth) + (channels - 1 << 3);
			int headerType = 0x42420000 | typeCode;
			MatHeader result = default(MatHeader);
			result.Data = data;
			result.Cols = cols;
			result.Rows = rows;
			result.Step = step;
			result.type = headerType;
			result.headerRefCount = 0;
			result.refCount = null;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int DepthOf(int value)
		{
			return value & 7;
		}
	}
}
