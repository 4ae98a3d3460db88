/*
 * Holds an image as a two-dimensional array of H3X<byte> pixels indexed [row, column], with the
 * APg field treated as opacity, and offers compositing, resizing, cropping, per-pixel edits,
 * encoding and OpenGL transfer on it. Every member reaches the array through l6a and r6I, so
 * whole-image transforms such as flipping or channel swapping store their result back through r6I.
 * Drawing calls gso, esE, FsC and MsN all end in DrawPixels, which clips the source against this
 * image and blends partly transparent pixels with hse. Per-pixel edits pass a delegate to i11.Ii4
 * that addresses a pixel by thread.wiw and thread.fiB, and resize, warp and filter calls wrap both
 * arrays in disposable J19 objects before handing them to BFg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Drawing;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using Galtevio;
using SylaNor.Maps.OTK;

namespace Wj
{
	public partial class ABj
	{
		/// <summary>
		/// Pixel storage laid out [height, width], as the (width, height) constructor allocates it,
		/// so the first index is the row.
		/// </summary>
		private H3X<byte>[,] data;

		public H3X<byte>[,] l6a()
		{
			return this.data;
		}

		public void r6I(H3X<byte>[,] pixels)
		{
			this.data = pixels;
		}

		public int Width => Y6L.Width<H3X<byte>>(this.l6a());

		public int q6L()
		{
			return Y6L.KTb<H3X<byte>>(this.l6a());
		}

		public int k63()
		{
			return 4;
		}

		public ABj(H3X<byte>[,] pixels)
		{
			this.r6I(pixels);
		}

		public ABj(byte[] encoded)
		{
			this.r6I((H3X<byte>[,]) g1i.YrI(encoded));
		}

		/// <summary>
		/// The delegate given to J19 frees the GCHandle passed to it as its argument, and the
		/// handle travels with the image wrapper; the optional flip and channel swap run after the
		/// RGBA conversion.
		/// </summary>
		public ABj(GCHandle handle, int[] buffer, int width, int height, bool flipVertical, bool swapChannels)
		{
			J19<H3X<byte>> image =
				new J19<H3X<byte>>(handle.AddrOfPinnedObject(), width, height, nBV.U0A<H3X<byte>>().W0f() * width, handle,
					delegate(object x) { ((GCHandle)x).Free(); });
			this.r6I((H3X<byte>[,]) Img.ImageToRgba(image));
			this.Wsq(flipVertical, swapChannels);
		}

		public void Wsq(bool flipVertical, bool swapChannels)
		{
			if (flipVertical)
			{
				this.r6I(GpV.gTj<H3X<byte>>(this.l6a(), ept.Vertical));
			}

			if (swapChannels)
			{
				this.r6I(YpY.OTt<H3X<byte>, H3X<byte>>(this.l6a(), new upC<H3X<byte>, H3X<byte>>(this.SwapRedBlue)));
			}
		}

		/// <summary>
		/// Exchanges tPf and LPn and copies QPH and APg unchanged, so applying it twice gives back
		/// the original pixel.
		/// </summary>
		private void SwapRedBlue(H3X<byte> source, ref H3X<byte> target)
		{
			target.tPf = source.LPn;
			target.QPH = source.QPH;
			target.LPn = source.tPf;
			target.APg = source.APg;
		}

		public ABj(int width, int height)
		{
			this.r6I(new H3X<byte>[height, width]);
		}

		public ABj(int width, int height, H3X<byte> color) : this(width, height)
		{
			this.t60(color);
		}

		public ABj lsJ()
		{
			return new ABj(Y6L.ETP<H3X<byte>>(this.l6a()));
		}

		public void gso(ABj image)
		{
			this.MsN(image, new RectangleF(0, 0, this.Width, this.q6L()));
		}

		public void esE(ABj image, IntPoint position, bool centered = false)
		{
			this.FsC(image, position.X, position.Y, centered);
		}

		/// <summary>
		/// With centered set, the offset uses integer halves, so a 5 by 3 image placed at (10, 10)
		/// starts at (8, 9).
		/// </summary>
		public void FsC(ABj image, int x, int y, bool centered = false)
		{
			if (centered)
			{
				x -= image.Width / 2;
				y -= image.q6L() / 2;
			}

			this.DrawPixels(image.l6a(), x, y);
		}

		/// <summary>
		/// Bounds are truncated to int, and the image is rescaled only when its size differs from
		/// the bounds, so a matching size draws the original array without copying.
		/// </summary>
		public void MsN(ABj image, RectangleF bounds)
		{
			H3X<byte>[,] pixels;
			if (image.Width != bounds.Width || image.q6L() != bounds.Height)
				pixels = image.S6Q((int) bounds.Width, (int) bounds.Height).l6a();
			else
				pixels = image.l6a();

			this.DrawPixels(pixels, (int) bounds.Left, (int) bounds.Top);
		}

		/// <summary>
		/// Clips the source rectangle to this image, walking flat indices that are split back into
		/// row and column for each row. Example: target 100x100, source 30x20 at x=-5, y=90 gives
		/// targetIndex 9000 (row 90, column 0), sourceIndex 5, rows 100-90=10 and columns 30-5=25.
		/// </summary>
		private void DrawPixels(H3X<byte>[,] source, int x, int y)
		{
			var targetIndex = 0;
			var targetHeight = this.q6L();
			var targetWidth = this.Width;
			var sourceIndex = 0;
			var sourceHeight = Y6L.KTb<H3X<byte>>(source);
			var sourceWidth = Y6L.Width<H3X<byte>>(source);
			var columns = sourceWidth;
			var rows = sourceHeight;

			if (y < 0)
			{
				sourceIndex += Math.Abs(y) * sourceWidth;
				rows -= Math.Abs(y);
			}
			else if (y > 0)
			{
				targetIndex += y * targetWidth;
				if (y + rows > targetHeight)
					rows = targetHeight - y;
			}

			if (x < 0)
			{
				sourceIndex += Math.Abs(x);
				columns -= Math.Abs(x);
			}
			else if (x > 0)
			{
				targetIndex += x;
				if (x + sourceWidth > targetWidth)
					columns = targetWidth - x;
			}

			// Nothing overlaps, as when the source lies wholly off one edge, so there is nothing
			// to draw.
			if (columns < 1 || rows < 1)
				return;

			// A negative offset trims only the start, so a source still larger than this image is
			// clamped to its size here.
			if (rows > this.q6L())
				rows = this.q6L();
			if (columns > this.Width)
				columns = this.Width;

			for (var row = 0; row < rows; ++row)
			{
				var targetRow = targetIndex / targetWidth;
				var targetColumn = targetIndex % targetWidth;
				var sourceRow = sourceIndex / sourceWidth;
				var sourceColumn = sourceIndex % sourceWidth;
				for (var column = 0; column < columns; ++column)
				{
					var pixel = source[sourceRow, sourceColumn + column];
					// A fully opaque pixel overwrites the target, a pixel with APg 0 leaves it
					// untouched, and anything in between is blended.
					if (pixel.APg == byte.MaxValue)
					{
						this.l6a()[targetRow, targetColumn + column] = pixel;
					}
					else if (pixel.APg > 0)
					{
						this.l6a()[targetRow, targetColumn + column] =
							ABj.hse(pixel, this.l6a()[targetRow, targetColumn + column]);
					}
				}

				sourceIndex += sourceWidth;
				targetIndex += targetWidth;
			}
		}

		/// <summary>
		/// Source-over blend that scales target channels by both the target's alpha and the
		/// source's remaining coverage, with 65025 = 255*255. Example: source LPn 200, APg 128 over
		/// target LPn 100, APg 255 gives 25600/255=100 plus 3238500/65025=49, so LPn 149 and APg
		/// 128+127=255.
		/// </summary>
		public static H3X<byte> hse(H3X<byte> source, H3X<byte> target)
		{
			return new H3X<byte>()
			{
				LPn = (byte) ((int) source.LPn * (int) source.APg / (int) byte.MaxValue +
				              (int) target.LPn * (int) target.APg * ((int) byte.MaxValue - (int) source.APg) / 65025),
				QPH = (byte) ((int) source.QPH * (int) source.APg / (int) byte.MaxValue +
				              (int) target.QPH * (int) target.APg * ((int) byte.MaxValue - (int) source.APg) / 65025),
				tPf = (byte) ((int) source.tPf * (int) source.APg / (int) byte.MaxValue +
				              (int) target.tPf * (int) target.APg * ((int) byte.MaxValue - (int) source.APg) / 65025),
				APg = (byte) ((int) source.APg + (int) target.APg * ((int) byte.MaxValue - (int) source.APg) / (int) byte.MaxValue)
			};
		}

		public void dsz(ABj image)
		{
			i11.Ii4(thread => this.MergePixel(image, thread),
				Y6L.Width<H3X<byte>>(this.l6a()), Y6L.KTb<H3X<byte>>(this.l6a()));
		}

		/// <summary>
		/// Moves each colour channel from source toward target by weight and keeps the target's
		/// alpha. Example: source APg 51 gives weight 0.8, so source 100 and target 200 yield
		/// 100+0.8*100=180.
		/// </summary>
		public H3X<byte> d67(H3X<byte> source, H3X<byte> target)
		{
			var weight = 1f - source.APg / 255f;
			return new H3X<byte>()
			{
				LPn = (byte) ((int) source.LPn + weight * ((int) target.LPn - (int) source.LPn)),
				QPH = (byte) ((int) source.QPH + weight * ((int) target.QPH - (int) source.QPH)),
				tPf = (byte) ((int) source.tPf + weight * ((int) target.tPf - (int) source.tPf)),
				APg = target.APg
			};
		}

		/// <summary>
		/// Encodes by saving to a temporary file named from this object's hash code and the
		/// lower-cased format, reading the bytes back and deleting the file; any exception during
		/// these steps makes it return null.
		/// </summary>
		public byte[] A69(string format = "png")
		{
			byte[] bytes;
			try
			{
				string path = Path.Combine(QvxApp.TempDir,
					string.Concat(SJ0.Q903(15634), this.GetHashCode().ToString(), SJ0.Q903(434), format.ToLower()));
				g1i.SaveBgra(this.l6a(), path);
				bytes = File.ReadAllBytes(path);
				File.Delete(path);
			}
			catch (Exception)
			{
				return (byte[]) null;
			}

			return bytes;
		}

		public void u6l(string message = "")
		{
		}

		/// <summary>
		/// A matching size or a zero width or height returns this same instance, so changes to the
		/// result also change this image.
		/// </summary>
		public ABj S6Q(int width, int height, bool smooth = true)
		{
			if (width == this.Width && height == this.q6L())
				return this;
			if (width == 0 || height == 0)
				return this;
			return this.ResizeSmooth(width, height);
		}

		/// <summary>
		/// The scaled size is truncated, so a 101-pixel width with factor 0.5 becomes 50; a factor
		/// of exactly 1.0 returns this instance.
		/// </summary>
		public ABj J6F(double factor, bool smooth = true)
		{
			return factor == 1.0 ? this : this.S6Q((int) ((double) this.Width * factor), (int) ((double) this.q6L() * factor));
		}

		public ABj s6K(float factor)
		{
			return factor == 1.0 ? this : this.S6Q((int) (this.Width * factor), (int) (this.q6L() * factor));
		}

		/// <summary>
		/// The result is abj itself, whose pixel array is wrapped as the target, so BFg.Lsv's
		/// output is read back from that array.
		/// </summary>
		private ABj ResizeSmooth(int width, int height)
		{
			ABj abj = new ABj(width, height);
			using (J19<H3X<byte>> sourceImage = Y6L.mTd<H3X<byte>>(this.l6a()))
			{
				IplImage source = IplImageExtensions.ToIplImage(sourceImage);
				using (J19<H3X<byte>> targetImage = Y6L.mTd<H3X<byte>>(abj.l6a()))
				{
					IplImage target = IplImageExtensions.ToIplImage(targetImage);
					BFg.Lsv(source, target, xFt.HighQuality);
					return abj;
				}
			}
		}

		public ABj C65(double value)
		{
			ABj abj = new ABj(this.Width, this.q6L());
			using (J19<H3X<byte>> sourceImage = Y6L.mTd<H3X<byte>>(this.l6a()))
			{
				IplImage source = IplImageExtensions.ToIplImage(sourceImage);
				using (J19<H3X<byte>> targetImage = Y6L.mTd<H3X<byte>>(abj.l6a()))
				{
					IplImage target = IplImageExtensions.ToIplImage(targetImage);
					BFg.Ssy(source, target, value);
				}
			}

			return abj;
		}

		public ABj Q6d(Qwb[] sourcePoints, Qwb[] targetPoints)
		{
			ABj abj = new ABj(this.Width, this.q6L());
			using (J19<H3X<byte>> sourceImage = Y6L.mTd<H3X<byte>>(this.l6a()))
			{
				IplImage source = IplImageExtensions.ToIplImage(sourceImage);
				using (J19<H3X<byte>> targetImage = Y6L.mTd<H3X<byte>>(abj.l6a()))
				{
					IplImage target = IplImageExtensions.ToIplImage(targetImage);
					BFg.JsL(source, target, sourcePoints, targetPoints);
					return abj;
				}
			}
		}

		/// <summary>
		/// Output size follows the qwJ region, and the pixels of that region are copied into a new
		/// image.
		/// </summary>
		public ABj H6s(int x, int y, int width, int height)
		{
			qwJ region = new qwJ(x, y, width, height);
			ABj abj = new ABj(region.Width, region.La8());
			using (J19<H3X<byte>> sourceImage = Y6L.ATs<H3X<byte>>(this.l6a(), region))
			{
				using (J19<H3X<byte>> targetImage = Y6L.mTd<H3X<byte>>(abj.l6a()))
					apa.rT2<H3X<byte>>(sourceImage, targetImage);
			}

			return abj;
		}

		public void X66(Color color)
		{
			// The colour's channels are passed to the H3X constructor in B, G, R, A order.
			Y6L.HTc<H3X<byte>>(this.l6a(), new H3X<byte>((byte) color.Bb, (byte) color.Gb, (byte) color.Rb, (byte) color.Ab));
		}

		/// <summary>
		/// True only when every field of every pixel is zero, which also holds for an array with no
		/// pixels.
		/// </summary>
		public bool V6p()
		{
			var pixels = this.l6a();
			for (var row = pixels.GetLowerBound(0); row <= pixels.GetUpperBound(0); ++row)
			{
				for (var column = pixels.GetLowerBound(1); column <= pixels.GetUpperBound(1); ++column)
				{
					var pixel = pixels[row, column];
					if (pixel.APg != 0 || pixel.LPn != 0 || pixel.QPH != 0 || pixel.tPf != 0)
						return false;
				}
			}

			return true;
		}

		public void t60(H3X<byte> color)
		{
			Y6L.HTc<H3X<byte>>(this.l6a(), color);
		}

		/// <summary>
		/// Only lowers alpha: pixels already at or below maxAlpha keep their value.
		/// </summary>
		public void S6P(byte maxAlpha)
		{
			i11.Ii4(delegate(x1p thread)
			{
				if (this.l6a()[thread.wiw, thread.fiB].APg <= maxAlpha)
					return;
				this.l6a()[thread.wiw, thread.fiB].APg = maxAlpha;
			}, Y6L.Width<H3X<byte>>(this.l6a()), Y6L.KTb<H3X<byte>>(this.l6a()));
		}

		/// <summary>
		/// Only fully opaque pixels that s35.TPB matches against any listed colour lose their
		/// opacity; their colour channels stay as they were.
		/// </summary>
		public void I6k(List<H3X<byte>> colors)
		{
			i11.Ii4(delegate(x1p thread)
				{
					H3X<byte> pixel = this.l6a()[thread.wiw, thread.fiB];
					if ((int) pixel.APg == (int) byte.MaxValue && colors.Any(c => s35.TPB(pixel, c)))
						this.l6a()[thread.wiw, thread.fiB].APg = (byte) 0;
				}, Y6L.Width<H3X<byte>>(this.l6a()),
				Y6L.KTb<H3X<byte>>(this.l6a()));
		}

		/// <summary>
		/// Pixels with nonzero alpha get each channel ORed with orMask, for example 0x10 | 0x80 =
		/// 0x90; transparent pixels take the fill colour only when its alpha is nonzero. A null
		/// fillColor is passed to FPF as 0.
		/// </summary>
		public void w6T(int orColor, int? fillColor)
		{
			H3X<byte> orMask = H3X<byte>.FPF(orColor);
			H3X<byte> fill = H3X<byte>.FPF(fillColor ?? 0);
			i11.Ii4(delegate(x1p thread)
				{
					H3X<byte> pixel = this.l6a()[thread.wiw, thread.fiB];
					if (pixel.APg != 0)
					{
						pixel.tPf |= orMask.tPf;
						pixel.QPH |= orMask.QPH;
						pixel.LPn |= orMask.LPn;
						pixel.APg |= orMask.APg;
					}
					else if (fill.APg != 0)
					{
						pixel.tPf = fill.tPf;
						pixel.QPH = fill.QPH;
						pixel.LPn = fill.LPn;
						pixel.APg = fill.APg;
					}

					this.l6a()[thread.wiw, thread.fiB] = pixel;
				}, Y6L.Width<H3X<byte>>(this.l6a()),
				Y6L.KTb<H3X<byte>>(this.l6a()));
		}

		public int u6i(bool linearFilter, bool option = false)
		{
			// A returned name of 0 is retried once before the texture is bound.
			var texture = GL.GenTexture();
			if (texture == 0)
				texture = GL.GenTexture();

			GL.BindTexture(TextureTarget.Texture2D, texture);
			float anisotropy;
			// Anisotropy is set to the largest value the driver reports.
			GL.GetFloat((GetPName)ExtTextureFilterAnisotropic.MaxTextureMaxAnisotropyExt, out anisotropy);
			GL.TexParameter(TextureTarget.Texture2D, (TextureParameterName)ExtTextureFilterAnisotropic.TextureMaxAnisotropyExt, anisotropy);
			// The same filter serves magnification and minification, and edges are clamped so
			// sampling does not wrap around.
			var filter = !linearFilter ? (int) TextureMagFilter.Nearest : (int) TextureMagFilter.Linear;
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int) TextureWrapMode.ClampToEdge);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int) TextureWrapMode.ClampToEdge);
			using (J19<H3X<byte>> image = Y6L.mTd<H3X<byte>>(this.l6a()))
				GL.TexImage2D(TextureTarget.Texture2D, 0, HelperOGL.AGo(32), this.Width, this.q6L(), 0,
					HelperOGL.jGJ(32), PixelType.UnsignedByte, image.ImageData);
			// The texture is left bound and is never deleted here, so releasing it falls to the
			// caller.
			return texture;
		}

		public static ABj u6A(int width, int height)
		{
			ABj abj = new ABj(width, height);
			using (J19<H3X<byte>> image = Y6L.mTd<H3X<byte>>(abj.l6a()))
				GL.ReadPixels(0, 0, width, height, HelperOGL.jGJ(32), PixelType.UnsignedByte, image.ImageData);
			// OpenGL returns rows bottom-up, so the read image is flipped vertically to put the
			// top row first.
			return new ABj(GpV.gTj<H3X<byte>>(abj.l6a(), ept.Vertical));
		}

		public ABj n6r(int width, int height, bool smooth = true)
		{
			if (width == this.Width && height == this.q6L())
				return this;
			// Unsmooth resizing uses nearest-neighbour sampling through cFI.DdQ.
			return smooth ? this.N6c(width, height) : new ABj(cFI.DdQ<H3X<byte>>(this.l6a(), new FwN(width, height), xF0.NearestNeighbor));
		}

		private ABj ResizeBilinear(int width, int height)
		{
			if (width == this.Width && height == this.q6L())
				return this;
			ABj result = new ABj(width, height);
			// Scaling by (size - 1) keeps the last sample inside the source: a 101-wide image
			// resized to 50 gives scaleX 2.0, so target column 49 reads source column 98.
			float scaleX = (float) (this.Width - 1) / (float) width;
			float scaleY = (float) (this.q6L() - 1) / (float) height;
			i11.Ii4(thread => this.SampleBilinear(result, scaleX, scaleY, thread), height, width);
			return result;
		}
	}
}
