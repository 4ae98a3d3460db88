/*
 * Turns a native capture handle, supplied by derived classes, into a stream of raster items, with
 * each read pulling and converting the next frame. Length, ConvertRgb, OpenMode and Fps all query
 * that same handle.
 */
using System;

namespace Galtevio {
	public abstract class InputStream : RasterStream {
		protected IntPtr handle;
		readonly object mutex;

		protected InputStream() {
			mutex = new object();
		}

		public override void Close() {
			if(handle != IntPtr.Zero) {
				NativeMethods.CaptureRelease(ref handle);
			}
		}
		protected override bool ReadInternal(out RasterItem item) {
			bool res = false;
			item = null;

			lock(mutex) {
				IntPtr frame = NativeMethods.CaptureQueryFrame(handle);
				// A zero frame means nothing came back, so the read reports false with a null item
				// and Position stays unchanged.
				if(frame != IntPtr.Zero) {
					item = RasterConvert.ToRasterItem(NativeImage.FromHandle(frame), null);
					Position = Position + 1;
					res = true;
				}
			}

			return res;
		}
		public override long Length => (long)NativeMethods.CaptureGetProperty(handle, CaptureProperty.FrameCount);
		public bool ConvertRgb {
			get => (int)NativeMethods.CaptureGetProperty(handle, CaptureProperty.ConvertRgb) != 0;
			// Writes 1 for true and 0 for false, matching what the getter reads back.
			set => NativeMethods.CaptureSetProperty(handle, CaptureProperty.ConvertRgb, value ? 1 : 0);
		}
		public OpenMode OpenMode { get => NativeMethods.CaptureGetType(handle); }
		public float Fps { get => (float)NativeMethods.CaptureGetProperty(handle, CaptureProperty.Fps); }
	}
}
