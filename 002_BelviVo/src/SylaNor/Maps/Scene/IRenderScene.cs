using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Qmv;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Collects what a map tile shows (lines, areas, labels, images, drawing entities) and then
    /// renders it into an image in draw order.
    /// </summary>
    public interface IRenderScene
    {
        /// <summary>
        /// Adds a line, area, label or poi; InnerBorders holds the start indices of the rings of an
        /// area and its end.
        /// </summary>
        void AddElement(int draworder, float[] Xpoints, float[] Ypoints, SingleStyle style, string label, int[] InnerBorders = null, bool dont_convert_points = false);

        /// <summary>
        /// Adds a label or poi at x, y, which are taken as they are (not converted).
        /// </summary>
        void AddPoint(int draworder, float x, float y, SingleStyle style, string label);

        void AddImage(int draworder, float x1, float y1, float y2, float x2, Wj.ABj image, bool dont_convert_points = false);

        void AddDrawing(int draworder, float[] Xpoints, float[] Ypoints, SingleStyle style, SingleStyle style2, DrawingEntityType entitytype);

        /// <summary>
        /// Sets the sizes of lines, texts and icons for the zoom level.
        /// </summary>
        void Setup(float zoom, VecmapSettings settings);

        /// <summary>
        /// Sets the sizes of lines, texts and icons of an export.
        /// </summary>
        void SetExportFactors(MapExportParameter parameter);

        void SetBackColor(int BackColor);

        Task RenderAsync(IGraphicsRendererImg32 graphicrenderer, CancellationToken cancellationtoken);
    }
}
