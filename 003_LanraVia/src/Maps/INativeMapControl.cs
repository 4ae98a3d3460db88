using SylaNor.Maps;

namespace LanraVia.Maps
{
    /// <summary>
    /// The window control that holds the GL context of a map view.
    /// </summary>
    public interface INativeMapControl
    {
        /// <summary>
        /// Size of the drawing area in pixels.
        /// </summary>
        Size<int> ViewportSize { get; }

        /// <summary>
        /// Makes the GL context current on the calling (render) thread.
        /// </summary>
        void MakeCurrentInThread(IMapControlQvx1 control);

        /// <summary>
        /// Shows the frame just rendered.
        /// </summary>
        void DoneRender();

        void SetCursor(string cursorName);

        void SetFocus();

        /// <summary>
        /// Releases the GL context after the render loop has ended.
        /// </summary>
        void CleanUp();
    }
}
