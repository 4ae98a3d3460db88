// Replacement for SKSvg of SkiaSharp.Extended.Svg (not served): loads an SVG into an SKPicture,
// handing on to SKSvg of the served Svg.Skia 2.0.0.4.
using System.IO;
using SkiaSharp;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        private readonly global::Svg.Skia.SKSvg _svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture => _svg.Picture;

        /// <summary>
        /// Size of the SVG's canvas, which Svg.Skia records as the picture's bounds.
        /// </summary>
        public SKSize CanvasSize => _svg.Picture?.CullRect.Size ?? SKSize.Empty;

        public SKPicture Load(Stream stream)
        {
            return _svg.Load(stream);
        }
    }
}
