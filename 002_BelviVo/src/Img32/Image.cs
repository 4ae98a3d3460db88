using System;
using LanraVia.Db;
using OpenTK.Graphics.OpenGL;
using SkiaSharp;

namespace Img32
{
    /// <summary>
    /// A 32-bit image (8 bits for each of blue, green, red and alpha) that map tiles are composed
    /// in and uploaded to OpenGL from.
    /// </summary>
    public class Image
    {
        private readonly SKBitmap _bitmap;

        /// <summary>
        /// A transparent image; U8C4 (four channels of 8 bits) is the one channel layout.
        /// </summary>
        public Image(int width, int height, Img32Channels channels = Img32Channels.U8C4)
        {
            _bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul));
            _bitmap.Erase(SKColors.Transparent);
        }

        /// <summary>
        /// Decodes an encoded image (PNG, JPEG, ...).
        /// </summary>
        public Image(byte[] encoded)
        {
            using (SKBitmap decoded = SKBitmap.Decode(encoded))
                _bitmap = decoded.Copy(SKColorType.Bgra8888);
        }

        public Image(Image other)
        {
            _bitmap = other._bitmap.Copy();
        }

        public int Width => _bitmap.Width;
        public int Height => _bitmap.Height;

        public Image GetResized(int width, int height, bool highQuality)
        {
            var resized = new Image(width, height);
            _bitmap.ScalePixels(resized._bitmap, highQuality ? SKFilterQuality.High : SKFilterQuality.None);
            return resized;
        }

        /// <summary>
        /// Draws the overlay over this image, stretched to its size; transparent parts of the
        /// overlay let this image show through.
        /// </summary>
        public void CopyFromOverlay(Image overlay)
        {
            using (var canvas = new SKCanvas(_bitmap))
            using (var paint = new SKPaint { FilterQuality = SKFilterQuality.Medium })
                canvas.DrawBitmap(overlay._bitmap, new SKRect(0, 0, Width, Height), paint);
        }

        /// <summary>
        /// Scales the opacity of every pixel by alpha / 255.
        /// </summary>
        public void S6P(int alpha)
        {
            using (var copy = _bitmap.Copy())
            using (var canvas = new SKCanvas(_bitmap))
            using (var paint = new SKPaint { Color = SKColors.White.WithAlpha((byte)Math.Clamp(alpha, 0, 255)) })
            {
                canvas.Clear(SKColors.Transparent);
                canvas.DrawBitmap(copy, 0, 0, paint);
            }
        }

        /// <summary>
        /// Uploads the image to a new texture of the current OpenGL context and returns its id.
        /// </summary>
        public int CreateOpenGLTexture(bool linear, bool mipmap)
        {
            int texture = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, texture);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, Width, Height, 0, PixelFormat.Bgra, PixelType.UnsignedByte, _bitmap.GetPixels());

            var filter = linear ? TextureMinFilter.Linear : TextureMinFilter.Nearest;
            if (mipmap)
            {
                GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);
                filter = linear ? TextureMinFilter.LinearMipmapLinear : TextureMinFilter.NearestMipmapNearest;
            }
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)filter);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)(linear ? TextureMagFilter.Linear : TextureMagFilter.Nearest));
            return texture;
        }
    }
}
