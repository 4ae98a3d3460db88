/*
 * Writes each item of a raster stream to numbered image files in a folder, rewinding first when
 * the stream can seek and reporting progress after each item.
 */
using System;
using System.Runtime.CompilerServices;

namespace Galtevio {
	public static class RasterStreamExt {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ExportToDirectory(
			this object @this, object path, string nameFormat = "img-{0:000}.png",
			Action<float> updateMonitor = null)
		{
			int index;
			if (!System.IO.Directory.Exists((string)path)) {
				System.IO.Directory.CreateDirectory((string)path);
			}

			if (((RasterStream)@this).CanSeek) {
				((RasterStream)@this).Seek(0L, System.IO.SeekOrigin.Begin);
			}

			index = 0;

			foreach(RasterItem it in ((RasterStream)@this)) {
				if(it != null) {

					string file;
					file =
						System.IO.Path.Combine((string)path, string.Format(nameFormat, index));

					RasterExt.Save(it, file);
				}


				if(updateMonitor != null) {
					// Fraction done, e.g. 0.3 after the third of 10 items; null items still count.
					updateMonitor.Invoke(((float)index + 1) / (float)((RasterStream)@this).Length);
				}

				index++;
			}

		}
	}
}
