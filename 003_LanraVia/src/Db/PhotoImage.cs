using System;
using SkiaSharp;

namespace LanraVia.Db
{
    /// <summary>
    /// The picture of a photo (or of its thumbnail), decoded from its file: scaled, turned and
    /// handed on as pixels.
    /// </summary>
    public class PhotoImage
    {
        private readonly SKBitmap _bitmap;

        public PhotoImage(byte[] a_encoded)
        {
            _bitmap = a_encoded == null ? null : SKBitmap.Decode(a_encoded);
        }

        public PhotoImage(SKBitmap a_bitmap)
        {
            _bitmap = a_bitmap;
        }

        public static PhotoImage FromBitmap(Eto.Drawing.Bitmap a_bitmap)
        {
            return a_bitmap.ToPhotoImage();
        }

        /// <summary>
        /// The picture as a JPEG.
        /// </summary>
        public byte[] Encode(int a_quality = 95)
        {
            return _bitmap.Encode(a_quality);
        }

        /// <summary>
        /// The pixels; null when the bytes were no picture.
        /// </summary>
        public SKBitmap GetPixels()
        {
            return _bitmap;
        }

        public SKBitmap ToBitmap()
        {
            return _bitmap;
        }

        /// <summary>
        /// The picture scaled so that its longer side has the size; a smaller one stays as it is.
        /// </summary>
        public PhotoImage Resize(int a_size)
        {
            if (_bitmap == null || Math.Max(_bitmap.Width, _bitmap.Height) <= a_size)
                return this;
            double factor = (double)a_size / Math.Max(_bitmap.Width, _bitmap.Height);
            var info = new SKImageInfo(Math.Max(1, (int)Math.Round(_bitmap.Width * factor)), Math.Max(1, (int)Math.Round(_bitmap.Height * factor)));
            return new PhotoImage(_bitmap.Resize(info, SKFilterQuality.High));
        }

        /// <summary>
        /// The picture turned clockwise by the degrees (0, 90, 180 or 270).
        /// </summary>
        public PhotoImage Rotate(int a_degrees)
        {
            a_degrees = ((a_degrees % 360) + 360) % 360;
            if (_bitmap == null || a_degrees == 0)
                return this;
            bool sideways = a_degrees == 90 || a_degrees == 270;
            var rotated = new SKBitmap(sideways ? _bitmap.Height : _bitmap.Width, sideways ? _bitmap.Width : _bitmap.Height);
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                canvas.RotateDegrees(a_degrees);
                canvas.Translate(-_bitmap.Width / 2f, -_bitmap.Height / 2f);
                canvas.DrawBitmap(_bitmap, 0, 0);
            }
            return new PhotoImage(rotated);
        }
    }
}
