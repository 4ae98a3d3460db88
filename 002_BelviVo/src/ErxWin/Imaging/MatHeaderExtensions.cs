/*
 * Maps element types to depth values once, using the seven type handles registered in the static
 * constructor. ToMatHeader casts an image to j1X, looks up the depth from its ColorInfo's c0G
 * type, and builds a header from its data pointer, size, stride and X0L channel count. ToArray
 * copies a header's rows into a new Rows by Cols array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wj;

namespace ErxWin.Imaging
{
	public static class MatHeaderExtensions
	{
		private static Dictionary<Type, MatHeader.dbL> DepthByType;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MatHeaderExtensions()
		{
			RJo.KP9YRz();
			DepthByType = new Dictionary<Type, MatHeader.dbL>();
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777354)), MatHeader.dbL.Cv8U);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777682)), MatHeader.dbL.Cv8S);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777432)), MatHeader.dbL.Cv16U);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777443)), MatHeader.dbL.Cv16S);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777220)), MatHeader.dbL.Cv32S);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777382)), MatHeader.dbL.Cv32F);
			DepthByType.Add(Type.GetTypeFromHandle(GJG.RP9YtD(16777314)), MatHeader.dbL.Cv64F);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MatHeader ToMatHeader(this object image)
		{
			j1X source = (j1X)image;
			// The dictionary indexer throws KeyNotFoundException when the element type is not one
			// of the seven registered.
			MatHeader.dbL depth = DepthByType[((nBV)source.ColorInfo).c0G()];
			return MatHeader.Create(source.ImageData, source.Width, source.Height, source.Stride, depth, source.ColorInfo.X0L());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[,] ToArray<T>(this MatHeader header) where T : struct, G3P
		{
			T[,] array = new T[header.Rows, header.Cols];
			using (J19<T> arrayImage = J19<T>.JiJ(array))
			{
				// Source rows are Step bytes apart, and each row copies one full array stride.
				ImageCopy.CopyImageData(header.Data, arrayImage.ImageData, header.Step, arrayImage.Stride, arrayImage.Height);
			}
			return array;
		}
	}
}
