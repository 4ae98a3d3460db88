using System;
using System.IO;
using SkiaSharp;

namespace Galtevio
{
	public static class RasterExt
	{
		/// <summary>
		/// Reads an image file; a file that holds no image gives null.
		/// </summary>
		public static Func<string, RasterItem> Load { get; } = file => {
			SKBitmap bitmap = SKBitmap.Decode(file);
			return bitmap == null ? null : new RasterItem(bitmap);
		};

		/// <summary>
		/// Writes the image in the format the file extension names: JPEG for .jpg/.jpeg, WebP for
		/// .webp, otherwise PNG.
		/// </summary>
		public static void Save(RasterItem item, string file) {
			SKEncodedImageFormat format;
			switch(Path.GetExtension(file).ToLowerInvariant()) {
				case ".jpg":
				case ".jpeg":
					format = SKEncodedImageFormat.Jpeg;
					break;
				case ".webp":
					format = SKEncodedImageFormat.Webp;
					break;
				default:
					format = SKEncodedImageFormat.Png;
					break;
			}

			using(SKData data = item.Bitmap.Encode(format, 95))
			using(FileStream fs = File.Create(file))
				data.SaveTo(fs);
		}
	}
}
