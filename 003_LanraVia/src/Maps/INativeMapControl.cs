using SylaNor.Maps;

namespace LanraVia.Maps
{
    /// <summary>
    /// The native (GL) control a map draws into.
    /// </summary>
    public interface INativeMapControl
    {
        /// <summary>
        /// Size of the drawing area in pixels.
        /// </summary>
        Size<int> ViewportSize { get; }

        /// <summary>
        /// Binds the control's GL context to the calling thread, for the map control's drawing.
        /// </summary>
        void MakeCurrentInThread(IMapControlQvx1 control);

        /// <summary>
        /// Frees the GL resources of the control.
        /// </summary>
        void CleanUp();
    }
}
