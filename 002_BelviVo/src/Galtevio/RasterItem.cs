using SkiaSharp;

namespace Galtevio
{
	/// <summary>
	/// One image of a raster stream.
	/// </summary>
	public class RasterItem
	{
		public RasterItem(SKBitmap bitmap) {
			Bitmap = bitmap;
		}

		public SKBitmap Bitmap { get; }
	}
}
