/*
 * Converts between Eto bitmaps and two-dimensional pixel arrays or J19 images, choosing the pixel
 * type from the bitmap's bits per pixel. Reading locks the bitmap, sizes an array as [Height,
 * Width], wraps it with Y6L.mTd and passes both buffers with their strides to apa.mTS. Writing
 * goes the other way through CopyToBitmapCore or ConvertToBitmapCore. Each lock is disposed in a
 * finally block, so it is released even when a conversion throws. The object-typed extensions cast
 * their argument, so a value of the wrong type fails with InvalidCastException.
 */
namespace Wj;

using global::System;
using global::System.Runtime.CompilerServices;
using global::System.Windows.Media.Imaging;
using global::Eto.Drawing;
using ErxWin;
using Galtevio;

public static class BitmapPixelExtensions
{
  /// <summary>
  /// Marker format used for the 8-bit write path; both write helpers compare against it to decide
  /// whether to call CompleteIndexedBitmap after the pixel copy.
  /// </summary>
  private const PixelFormat IndexedPixelFormat = (PixelFormat) 999;

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static TPixel[,] ReadPixels<TPixel>(BitmapData data) where TPixel : struct, G3P
  {
    // Rows come first, so a bitmap 3 pixels wide and 2 high gives a [2, 3] array.
    TPixel[,] pixels = new TPixel[data.Image.Height, data.Image.Width];
    // The using block ends before the array is returned, so the caller gets only the array and not
    // the wrapper.
    using (J19<TPixel> image = Y6L.mTd<TPixel>(pixels))
    {
      // Both strides are passed along with the row count, which is taken from the bitmap's height.
      apa.mTS(data.Data, image.ImageData, data.ScanWidth, image.Stride, data.Image.Height);
    }
    return pixels;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Array ToPixelArray(this object bitmap)
  {
    Array pixels = null;
    // The cast throws for anything that is not an Eto Bitmap, and the lock is taken before the
    // try, so a failed cast or Lock leaves nothing to dispose.
    BitmapData data = ((Bitmap) bitmap).Lock();
    try
    {
      // Only 8, 24 and 32 bits per pixel are read here; any other depth throws, and the finally
      // block still disposes the lock.
      switch (data.BitsPerPixel)
      {
        case 8:
          pixels = ReadPixels<Luminance<byte>>(data);
          break;
        case 24:
          pixels = ReadPixels<s3F<byte>>(data);
          break;
        case 32:
          pixels = ReadPixels<H3X<byte>>(data);
          break;
        default:
          throw new NotSupportedException();
      }
    }
    finally
    {
      if (data != null)
        data.Dispose();
    }
    return pixels;
  }

  /// <summary>
  /// Goes through ToPixelArray, so unsupported depths throw here as well; the Img.ToRgb result is
  /// then cast back to an s3F array.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static s3F<byte>[,] ToBgrPixels(this object bitmap) => (s3F<byte>[,]) Img.ToRgb(bitmap.ToPixelArray());

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static H3X<byte>[,] ToBgraPixels(this object bitmap) => Img.ToRgba(bitmap.ToPixelArray()).AsBgraPixels();

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static ABj ToBgraImage(this object bitmap) => new ABj(bitmap.ToBgraPixels());

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static jFG ToBgrImage(this object bitmap) => new jFG(bitmap.ToBgrPixels());

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static H3X<byte>[,] ReadBgraPixels(this object bitmap)
  {
    H3X<byte>[,] pixels = null;
    BitmapData data = ((Bitmap) bitmap).Lock();
    try
    {
      switch (data.BitsPerPixel)
      {
        case 8:
        {
          Palette palette = bitmap.GetPalette();
          // Without palette entries (a grey format) the index is the grey value.
          if (palette.Count == 0)
          {
            pixels = ReadPixels<Luminance<byte>>(data).LuminanceToRgba();
            break;
          }
          // Each index looks up its palette entry, and alpha is set to 255, so palette images
          // always come out fully opaque.
          upC<Luminance<byte>, H3X<byte>> converter = new upC<Luminance<byte>, H3X<byte>>((Luminance<byte> paletteIndex, ref H3X<byte> bgra) =>
          {
            byte index = paletteIndex.Value;
            bgra.tPf = (byte) palette[(int) index].Bb;
            bgra.QPH = (byte) palette[(int) index].Gb;
            bgra.LPn = (byte) palette[(int) index].Rb;
            bgra.APg = byte.MaxValue;
          });
          pixels = YpY.OTt<Luminance<byte>, H3X<byte>>(ReadPixels<Luminance<byte>>(data), converter);
          break;
        }
        case 24:
          pixels = (H3X<byte>[,]) Img.RgbToRgba(ReadPixels<s3F<byte>>(data));
          break;
        case 32:
          pixels = (H3X<byte>[,]) Img.ToRgba(ReadPixels<H3X<byte>>(data));
          break;
        default:
          // Other depths are re-encoded as JPEG and read again through this same method, so the
          // result comes from the decoded copy rather than from the current lock.
          pixels = new Bitmap(((Bitmap) bitmap).ToByteArray(ImageFormat.Jpeg)).ReadBgraPixels();
          break;
      }
    }
    finally
    {
      if (data != null)
        data.Dispose();
    }
    return pixels;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static int GetBitsPerPixel(this object bitmap)
  {
    BitmapData data = ((Bitmap) bitmap).Lock();
    try
    {
      // Returning inside the try still runs the finally, so the lock is released before the caller
      // sees the value.
      return data.BitsPerPixel;
    }
    finally
    {
      if (data != null)
        data.Dispose();
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Palette GetPalette(this object bitmap)
  {
    Palette palette = new Palette();
    // Only a WriteableBitmap control object yields colours here; anything else gives an empty
    // palette, which ReadBgraPixels treats as a grey image.
    BitmapSource source = ((global::Eto.Widget) bitmap).ControlObject as WriteableBitmap;
    if (source == null || source.Palette == null)
      return palette;
    foreach (global::System.Windows.Media.Color color in source.Palette.Colors)
      palette.Add(new Color((float) color.R / (float) byte.MaxValue, (float) color.G / (float) byte.MaxValue, (float) color.B / (float) byte.MaxValue, 1f));
    return palette;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static Bitmap CopyToBitmapCore(object image, PixelFormat format)
  {
    j1X source = (j1X) image;
    Bitmap bitmap = new Bitmap(source.Width, source.Height, format);
    BitmapData data = bitmap.Lock();
    try
    {
      // Unlike ConvertToBitmapCore, this call passes only the height and not the width.
      apa.mTS(source.ImageData, data.Data, source.Stride, data.ScanWidth, source.Height);
    }
    finally
    {
      if (data != null)
        data.Dispose();
    }
    // Runs after the lock has been disposed.
    if (format == IndexedPixelFormat)
      bitmap.CompleteIndexedBitmap();
    return bitmap;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToBitmap(this J19<Luminance<byte>> image) => CopyToBitmapCore((object) image, IndexedPixelFormat);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToBitmap(this J19<s3F<byte>> image) => CopyToBitmapCore((object) image, PixelFormat.Format24bppRgb);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToBitmap(this J19<H3X<byte>> image) => CopyToBitmapCore((object) image, PixelFormat.Format32bppRgba);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap IndexedPixelsToBitmap(this object pixels)
  {
    // The bitmap is built and returned before the using block disposes the wrapper.
    using (J19<Luminance<byte>> image = Y6L.mTd<Luminance<byte>>((Luminance<byte>[,]) pixels))
    {
      return CopyToBitmapCore((object) image, IndexedPixelFormat);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap BgrPixelsToBitmap(this object pixels)
  {
    using (J19<s3F<byte>> image = Y6L.mTd<s3F<byte>>((s3F<byte>[,]) pixels))
    {
      return CopyToBitmapCore((object) image, PixelFormat.Format24bppRgb);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap BgraPixelsToBitmap(this object pixels)
  {
    // AsBgraPixels is only a cast, so an array of another element type throws before any bitmap is
    // created.
    using (J19<H3X<byte>> image = Y6L.mTd<H3X<byte>>(pixels.AsBgraPixels()))
    {
      return CopyToBitmapCore((object) image, PixelFormat.Format32bppRgba);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static H3X<byte>[,] AsBgraPixels(this object pixels) => (H3X<byte>[,]) pixels;

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static Bitmap ConvertToBitmapCore(object image, PixelFormat format)
  {
    j1X source = (j1X) image;
    Bitmap bitmap = new Bitmap(source.Width, source.Height, format);
    BitmapData data = bitmap.Lock();
    try
    {
      // Also passes the width, which CopyToBitmapCore does not.
      apa.vTg(source.ImageData, data.Data, source.Stride, data.ScanWidth, source.Width, source.Height);
    }
    finally
    {
      if (data != null)
        data.Dispose();
    }
    if (format == IndexedPixelFormat)
      bitmap.CompleteIndexedBitmap();
    return bitmap;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToConvertedBitmap(this J19<Luminance<byte>> image) => ConvertToBitmapCore((object) image, IndexedPixelFormat);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToConvertedBitmap(this J19<s3F<byte>> image) => ConvertToBitmapCore((object) image, PixelFormat.Format24bppRgb);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Bitmap ToConvertedBitmap(this J19<H3X<byte>> image) => ConvertToBitmapCore((object) image, PixelFormat.Format32bppRgba);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void CompleteIndexedBitmap(this object bitmap)
  {
  }
}
