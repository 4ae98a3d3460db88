using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;
using OpenTK;
using Wj;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// Something the map view draws each frame, in the world or on the screen.
    /// </summary>
    public interface IRenderObject : IDisposable
    {
        bool Hidden { get; set; }

        bool IsMouseOver { get; set; }

        /// <summary>
        /// Drawn after the other objects.
        /// </summary>
        bool RenderLast { get; set; }

        void Render(List<Tuple<string, object>> shader_params);

        /// <summary>
        /// Prepares the object for the view of its parent (the globe) of the given size.
        /// </summary>
        void PrepareForView(IRenderObject parent, qwJ viewport, bool data)
        {
        }

        /// <summary>
        /// The data or the camera the object shows has changed.
        /// </summary>
        void ApplyChange(object sender, WhatsChanging whatsChanging)
        {
        }

        /// <summary>
        /// Adds what lies under the screen position to the hits; true if something was hit.
        /// </summary>
        bool HitTest(Vector3 position, Coordinate coordinate, ref List<object> hits)
        {
            return false;
        }

        /// <summary>
        /// The view now has this size in pixels.
        /// </summary>
        void Resize(Vector3 size)
        {
        }
    }
}
