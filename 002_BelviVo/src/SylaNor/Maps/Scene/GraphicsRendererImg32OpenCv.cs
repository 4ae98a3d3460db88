/*
 * Holds the target bitmap and its fixed dimensions for a renderer. Its size comes either from
 * explicit arguments or from export tile settings, and a non-null ExportParameter is what marks
 * printing mode. SetImageData replaces the bitmap with encoded bytes rescaled to those dimensions.
 */
using SylaNor.Maps.Export;
using System.Drawing;
using System.Drawing.Drawing2D;
using Img32;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.Scene
{
    public class GraphicsRendererImg32OpenCv : IGraphicsRendererImg32
    {
        private MapExportParameter _exportParameter;
        private bool _needBackground = true;
        private Wj.ABj _image;
        private int _width;
        private int _height;
        private int _segments;

        public GraphicsRendererImg32OpenCv(int width, int height, int segments, bool createImage = true)
        {
            Width = width;
            Height = height;
            Segments = segments;

            if (createImage)
            {
                Image = new Wj.ABj(Width, Height);
            }
        }

        /// <summary>
        /// Tile sizes of zero or below fall back to 100, and segments is fixed at 8. Image creation
        /// is skipped in the chained constructor and done here after ExportParameter is set.
        /// </summary>
        public GraphicsRendererImg32OpenCv(MapExportParameter ep) : this(ep.Prepare.TileWidth > 0 ? ep.Prepare.TileWidth : 100, ep.Prepare.TileHeight > 0 ? ep.Prepare.TileHeight : 100, 8, false)
        {
            ExportParameter = ep;
            Image = new Wj.ABj(Width, Height);
        }

        /// <summary>
        /// Makes a square image with createImage left at its default of true.
        /// </summary>
        public GraphicsRendererImg32OpenCv(int size, int segments) : this(size, size, segments)
        {
        }

        public MapExportParameter ExportParameter
        {
            get { return _exportParameter; }
            set { _exportParameter = value; }
        }

        public bool IsPrinting => ExportParameter != null;

        public bool NeedBackground
        {
            get { return _needBackground; }
            set { _needBackground = value; }
        }

        public Wj.ABj Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public int Width
        {
            get { return _width; }
            private set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            private set { _height = value; }
        }

        public int Segments
        {
            get { return _segments; }
            private set { _segments = value; }
        }

        public void SetImageData(byte[] img)
        {
            Wj.ABj resizedImage = new Wj.ABj(img);
            // Whatever the source dimensions, the result is always Width x Height.
            Image = resizedImage.S6Q(Width, Height, true);
        }
    }
}
