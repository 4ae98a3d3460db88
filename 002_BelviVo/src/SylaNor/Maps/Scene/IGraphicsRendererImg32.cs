using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// The image a map tile or an export page is drawn into.
    /// </summary>
    public interface IGraphicsRendererImg32
    {
        Wj.ABj Image { get; set; }

        int Width { get; }

        int Height { get; }

        /// <summary>
        /// Number of mesh segments per side used when the image is reprojected.
        /// </summary>
        int Segments { get; }

        /// <summary>
        /// Set while drawing for an export or print.
        /// </summary>
        MapExportParameter ExportParameter { get; set; }

        bool IsPrinting { get; }

        /// <summary>
        /// True until a layer has drawn an opaque background.
        /// </summary>
        bool NeedBackground { get; set; }

        /// <summary>
        /// Replaces the image by an encoded image, scaled to the renderer's size.
        /// </summary>
        void SetImageData(byte[] img);
    }
}
