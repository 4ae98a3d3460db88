/*
 * Copies raw pixel rows between image buffers, arrays and regions through one copy delegate that
 * is chosen when the type loads. CopyRows is the core: when the strides and the row length agree
 * it copies one contiguous block, and otherwise it copies row by row. CopyImageData, CopyTo,
 * CopyToArray, ToArray, UpdateArray and the two region copies all reach it. CopyOverlap and
 * CopyClipped work out their own start pointers, row lengths and row counts from an offset, then
 * call the delegate once per row. The two masked copies work element by element on typed arrays
 * instead of raw memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Wj;
using Galtevio;

namespace ErxWin.Imaging
{
	public static unsafe class ImageCopy
	{
		public delegate void MemoryCopyHandler(nint src, nint dst, int count);

		/// <summary>
		/// Holds a MemoryCopyHandler that the static constructor sets once; each caller casts it
		/// back before invoking, taking arguments in source, destination, byte count order.
		/// </summary>
		public static readonly object MemoryCopy;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ImageCopy()
		{
			RJo.KP9YRz();
			// On Windows NT the handler forwards to the native memcpy and swaps the arguments,
			// because memcpy expects the destination first; on other platforms it uses the managed
			// loop.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				MemoryCopy = new MemoryCopyHandler((src, dst, count) => NativeCopy(dst, src, count));
			}
			else
			{
				MemoryCopy = new MemoryCopyHandler(ManagedCopy);
			}
		}

		[DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
		private static extern nint NativeCopy(nint destination, nint source, int count);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private unsafe static void ManagedCopy(nint src, nint dst, int count)
		{
			// Copies count / 4 four-byte words and then the count % 4 bytes that are left; for
			// example, count 10 copies two words (8 bytes) and then 2 single bytes, and count 0
			// copies nothing.
			int blockCount = count >> 2;
			int remainder = count & 3;
			uint* target = (uint*)dst;
			uint* source = (uint*)src;
			while (blockCount-- != 0)
			{
				*target++ = *source++;
			}
			// The byte pointers start where the word loop stopped, so the leftover bytes follow
			// the last word.
			byte* targetBytes = (byte*)target;
			byte* sourceBytes = (byte*)source;
			while (remainder-- != 0)
			{
				*targetBytes++ = *sourceBytes++;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public unsafe static void CopyRows(nint source, nint destination, int sourceStride, int destinationStride, int rowLength, int height)
		{
			// When both strides equal the row length, the rows sit back to back, so a single call
			// copies stride * height bytes; for example, stride 12 and height 5 copy 60 bytes at
			// once.
			if (sourceStride == destinationStride && sourceStride == rowLength)
			{
				((MemoryCopyHandler)MemoryCopy).Invoke(source, destination, sourceStride * height);
				return;
			}
			byte* sourceRow = (byte*)source;
			byte* destinationRow = (byte*)destination;
			// Otherwise each row copies rowLength bytes, and each pointer then moves by its own
			// stride, so padding in either buffer is skipped; a height of 0 copies nothing.
			for (int row = 0; row < height; row++)
			{
				((MemoryCopyHandler)MemoryCopy).Invoke((nint)sourceRow, (nint)destinationRow, rowLength);
				sourceRow += sourceStride;
				destinationRow += destinationStride;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyImageData(nint source, nint destination, int sourceStride, int destinationStride, int height)
		{
			// Uses the destination stride as the row length, so each row copies a full destination
			// row, padding included.
			CopyRows(source, destination, sourceStride, destinationStride, destinationStride, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[,] CopyRegionToArray<T>(this object source, qwJ region) where T : struct
		{
			// The array is region.La8() rows by region.Width columns; both image wrappers are
			// disposed before the array is returned.
			T[,] array = new T[region.La8(), region.Width];
			using (J19<T> sourceImage = Y6L.ATs<T>(source, region))
			{
				using (J19<T> arrayImage = Y6L.mTd<T>(array))
				{
					CopyImageData(sourceImage.ImageData, arrayImage.ImageData, sourceImage.Stride, arrayImage.Stride, arrayImage.Height);
				}
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[,] ToArray<T>(this J19<T> image) where T : struct
		{
			// A null image gives a null array instead of an exception.
			if (image == null)
			{
				return null;
			}
			T[,] array = new T[image.Height, image.Width];
			CopyToArray(image, array);
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyTo<T>(this J19<T> source, J19<T> destination) where T : struct
		{
			// Both images must have equal Size; the copy then moves destination.Height rows of
			// destination.Stride bytes.
			if (source.Size != destination.Size)
			{
				throw new ArgumentException(SJ0.Q903(16800));
			}
			CopyImageData(source.ImageData, destination.ImageData, source.Stride, destination.Stride, destination.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyToArray<T>(this J19<T> image, object array) where T : struct
		{
			// The array is wrapped as an image only while the copy runs.
			using (J19<T> arrayImage = Y6L.mTd<T>(array))
			{
				CopyTo(image, arrayImage);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyToRegion<T>(this object source, object destination, IntPoint location) where T : struct
		{
			// The target region has the size of the whole source and sits at location inside the
			// destination; each row copies one source row, not the wider destination stride.
			qwJ region = new qwJ(location, Y6L.FT5<T>(source));
			using (J19<T> sourceImage = Y6L.mTd<T>(source))
			{
				using (J19<T> destinationImage = Y6L.ATs<T>(destination, region))
				{
					// The number of rows comes from the destination region, which has the source's
					// size, so it matches the source height.
					CopyRows(sourceImage.ImageData, destinationImage.ImageData, sourceImage.Stride, destinationImage.Stride, sourceImage.Stride, destinationImage.Height);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CopyOverlap<T>(this object source, object destination, IntPoint offset) where T : struct
		{
			qwJ sourceBounds = new qwJ(0, 0, Y6L.Width<T>(source), Y6L.KTb<T>(source));
			qwJ destinationBounds = new qwJ(offset.X, offset.Y, Y6L.Width<T>(destination), Y6L.KTb<T>(destination));
			// Returns false without copying when the two bounds fail the FaI test, and also later
			// when no whole byte or row is left to copy.
			if (!sourceBounds.FaI(destinationBounds))
			{
				return false;
			}
			using (J19<T> sourceImage = Y6L.mTd<T>(source))
			{
				using (J19<T> destinationImage = Y6L.mTd<T>(destination))
				{
					int pixelSize = sourceImage.ColorInfo.W0f();
					IntPtr destinationPointer = destinationImage.ImageData;
					int destinationStride = destinationImage.Stride;
					int destinationHeight = destinationImage.Height;
					IntPtr destinationEnd = destinationPointer + destinationHeight * destinationStride;
					IntPtr sourcePointer = sourceImage.ImageData;
					int sourceStride = sourceImage.Stride;
					int sourceHeight = sourceImage.Height;
					IntPtr sourceEnd = sourcePointer + sourceHeight * sourceStride;
					// The row length starts at the smaller stride and the row count at the larger
					// height; the end checks in the loop stop the copy once either buffer runs
					// out.
					int rowLength = Math.Min(sourceImage.Stride, destinationImage.Stride);
					int rowCount = Math.Max(sourceImage.Height, destinationImage.Height);
					// The destination sits at offset relative to the source: a negative Y skips
					// destination rows, and a positive Y skips source rows.
					if (offset.Y < 0)
					{
						int skippedRows = -offset.Y;
						destinationPointer += skippedRows * destinationStride;
					}
					else if (offset.Y > 0)
					{
						sourcePointer += offset.Y * sourceStride;
					}
					if (offset.X < 0)
					{
						int skippedBytes = -offset.X * pixelSize;
						destinationPointer += skippedBytes;
						// For example, with 3-byte pixels and offset.X -2, 6 destination bytes are
						// skipped; with both strides at 30, 6 + 30 > 30, so the row length becomes
						// 24.
						if (skippedBytes + sourceStride > destinationStride)
						{
							rowLength = destinationStride - skippedBytes;
						}
					}
					else if (offset.X > 0)
					{
						int shiftedBytes = offset.X * pixelSize;
						sourcePointer += shiftedBytes;
						if (shiftedBytes + destinationStride > sourceStride)
						{
							rowLength = sourceStride - shiftedBytes;
						}
					}
					if (rowLength < 1 || rowCount < 1)
					{
						return false;
					}
					for (int i = 0; i < rowCount; i++)
					{
						((MemoryCopyHandler)MemoryCopy).Invoke(sourcePointer, destinationPointer, rowLength);
						sourcePointer += sourceStride;
						// For example, with source height 4 and destination height 6, rowCount is
						// 6, but after the fourth row the next source row would end past
						// sourceEnd, so exactly 4 rows are copied.
						if (sourcePointer.ToInt64() + rowLength > sourceEnd.ToInt64())
						{
							break;
						}
						destinationPointer += destinationStride;
						if (destinationPointer.ToInt64() + rowLength > destinationEnd.ToInt64())
						{
							break;
						}
					}
					return true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyClipped<T>(this object source, object destination, IntPoint offset) where T : struct
		{
			using (J19<T> sourceImage = Y6L.mTd<T>(source))
			{
				using (J19<T> destinationImage = Y6L.mTd<T>(destination))
				{
					int pixelSize = sourceImage.ColorInfo.W0f();
					IntPtr destinationPointer = destinationImage.ImageData;
					int destinationStride = destinationImage.Stride;
					int destinationHeight = destinationImage.Height;
					IntPtr sourcePointer = sourceImage.ImageData;
					int sourceStride = sourceImage.Stride;
					// The copy starts as the full source (every row, the full stride) and is then
					// trimmed to fit the destination.
					int rowLength = sourceImage.Stride;
					int rowCount = sourceImage.Height;
					// A negative Y drops the top source rows. A positive Y moves the destination
					// down. Either way rows that would fall past its bottom are trimmed.
					if (offset.Y < 0)
					{
						int skippedBytes = Math.Abs(offset.Y) * sourceStride;
						sourcePointer += skippedBytes;
						rowCount -= Math.Abs(offset.Y);
					}
					else if (offset.Y > 0)
					{
						int shiftedBytes = offset.Y * destinationStride;
						destinationPointer += shiftedBytes;
						if (offset.Y + rowCount > destinationHeight)
						{
							// For example, source height 10, destination height 8 and offset.Y 3
							// leave 8 - 3 = 5 rows.
							rowCount = destinationHeight - offset.Y;
						}
					}
					// Also limits the negative-Y case, where only the dropped source rows were
					// subtracted.
					if (rowCount > destinationHeight)
					{
						rowCount = destinationHeight;
					}
					// A negative X drops leading source pixels from each row. A positive X shifts
					// the destination right. Either way the row is trimmed at its right edge.
					if (offset.X < 0)
					{
						int skippedBytes = Math.Abs(offset.X) * pixelSize;
						sourcePointer += skippedBytes;
						rowLength -= skippedBytes;
					}
					else if (offset.X > 0)
					{
						int shiftedBytes = offset.X * pixelSize;
						destinationPointer += shiftedBytes;
						if (shiftedBytes + sourceStride > destinationStride)
						{
							rowLength = destinationStride - shiftedBytes;
						}
					}
					// Also limits the negative-X case and a source row wider than the destination
					// row.
					if (rowLength > destinationStride)
					{
						rowLength = destinationStride;
					}
					// When nothing is left to copy, the method returns silently.
					if (rowLength < 1 || rowCount < 1)
					{
						return;
					}
					for (int i = 0; i < rowCount; i++)
					{
						((MemoryCopyHandler)MemoryCopy).Invoke(sourcePointer, destinationPointer, rowLength);
						sourcePointer += sourceStride;
						destinationPointer += destinationStride;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateArray<T>(this J19<T> image, ref T[,] array) where T : struct
		{
			// A null image clears the caller's array reference.
			if (image == null)
			{
				array = null;
				return;
			}
			// A missing array, or one whose Width or KTb differs from the image's, is replaced by
			// a new array; otherwise the existing array is filled in place and keeps its identity.
			if (array == null || image.Width != Y6L.Width<T>(array) || image.Height != Y6L.KTb<T>(array))
			{
				array = ToArray(image);
				return;
			}
			CopyToArray(image, array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyMasked<T>(this object source, object destination, object mask) where T : struct
		{
			Luminance<byte>[,] maskArray = (Luminance<byte>[,])mask;
			T[,] destinationArray = (T[,])destination;
			T[,] sourceArray = (T[,])source;
			// The source, mask and destination must all have the same FT5; otherwise an Exception
			// is thrown.
			if (Y6L.FT5<T>(sourceArray) != Y6L.FT5<Luminance<byte>>(maskArray) || Y6L.FT5<T>(sourceArray) != Y6L.FT5<T>(destinationArray))
			{
				throw new Exception(SJ0.Q903(16922));
			}
			// Ii4 receives the action and the source's Width and KTb; for each wiw, fiB index pair
			// it passes, the element is copied only where the mask byte is non-zero.
			i11.Ii4(new Action<x1p>(thread =>
			{
				if ((byte)maskArray[thread.wiw, thread.fiB] != 0)
				{
					destinationArray[thread.wiw, thread.fiB] = sourceArray[thread.wiw, thread.fiB];
				}
			}), Y6L.Width<T>(sourceArray), Y6L.KTb<T>(sourceArray));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyMaskedRegion<T>(this object source, qwJ sourceArea, object destination, IntPoint destinationOffset, object destinationMask)
		{
			bool[,] maskArray = (bool[,])destinationMask;
			T[,] destinationArray = (T[,])destination;
			T[,] sourceArray = (T[,])source;
			// The size check compares the whole arrays, not sourceArea.
			if (Y6L.FT5<T>(sourceArray) != Y6L.FT5<bool>(maskArray) || Y6L.FT5<T>(sourceArray) != Y6L.FT5<T>(destinationArray))
			{
				throw new Exception(SJ0.Q903(16922));
			}
			// Mask and destination are indexed at destinationOffset plus the index pair, and the
			// source at sourceArea's origin plus the same pair; sourceArea's Width and La8() bound
			// the pairs.
			i11.Ii4(new Action<x1p>(thread =>
			{
				if (maskArray[destinationOffset.Y + thread.wiw, destinationOffset.X + thread.fiB])
				{
					destinationArray[destinationOffset.Y + thread.wiw, destinationOffset.X + thread.fiB] = sourceArray[sourceArea.Y + thread.wiw, sourceArea.X + thread.fiB];
				}
			}), sourceArea.Width, sourceArea.La8());
		}
	}
}
