/*
 * Renders SVG data into square, transparent PNG images with SkiaSharp, starting from a file path,
 * a byte array or a stream. The PNG bytes can also be decoded into a SkiaSharp bitmap or wrapped
 * in an Eto bitmap. Every public entry point funnels into SvgToPng and returns null on any
 * exception instead of throwing.
 */
using Eto.Drawing;



using SkiaSharp;

using System;
using System.IO;
using System.Linq;

namespace BelviVo.Skia
{
	class SkiaConversions
	{
		static public byte[] FileToBytes(object obj, int width)
		{
			if (obj is String fileName)
			{
				try
				{
					using (FileStream f = File.OpenRead(fileName))
						return SvgToPng(f, width);
				}
				catch (Exception)
				{
					return null;
				}
			}
			else
				return null;
		}

		public static SKBitmap GetScaledRasterImage(object obj, float scaleFactor, float rasterize)
		{
			// A zero scale factor falls back to 20, so with rasterize 2 the output becomes 40
			// pixels square.
			if (scaleFactor == 0)
				scaleFactor = 20;
			try
			{
				using (MemoryStream stream = new MemoryStream((byte[])obj))
					return SKBitmap.Decode(SvgToPng(stream, (int)(scaleFactor * rasterize)));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static byte[] GetScaledPng(object obj, float scaleFactor, float rasterize)
		{
			if (scaleFactor == 0)
				scaleFactor = 20;
			try
			{
				using (MemoryStream stream = new MemoryStream((byte[])obj))
					return SvgToPng(stream, (int)(scaleFactor * rasterize));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static byte[] SvgToPng(object fileName, int width)
		{
			try
			{
				SkiaSharp.Extended.Svg.SKSvg svg = new SkiaSharp.Extended.Svg.SKSvg();
				// The argument must be a Stream despite its name; anything else throws and yields
				// null.
				svg.Load((Stream)fileName);

				using (var skiaSurface = SKSurface.Create(new SKImageInfo(width, width)))
				using (var skiaCanvas = skiaSurface.Canvas)
				{
					skiaCanvas.Clear(SKColors.Transparent);
					// Fits the picture by the smaller axis ratio: a 200x100 SVG at width 100
					// scales by 0.5 to 100x50, and TransY of 25 centers it vertically.
					float scale = Math.Min(width / svg.CanvasSize.Width, width / svg.CanvasSize.Height);
					SKMatrix m = SKMatrix.CreateScale(scale, scale);
					m.TransX = (width - svg.CanvasSize.Width * scale) / 2;
					m.TransY = (width - svg.CanvasSize.Height * scale) / 2;
					skiaCanvas.DrawPicture(svg.Picture, ref m, null);
					skiaCanvas.Flush();
					return skiaSurface.Snapshot().Encode().ToArray();
				}
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		static public Bitmap FileToImage(object obj, int width)
		{
			try
			{
				// The object goes straight to SvgToPng, so it must be a stream, not a file path.
				return new Eto.Drawing.Bitmap(SvgToPng(obj, width));
			}
			catch (Exception ex)
			{
			}
			return null;
		}
	}
}
