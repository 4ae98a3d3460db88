using System;

namespace LanraVia.Qmv
{
    /// <summary>
    /// Bounds of a vector map object: x longitude, y latitude, z zoom levels.
    /// </summary>
    public class BoundingBox
    {
        public float X0 { get; set; }

        public float X1 { get; set; }

        public float Y0 { get; set; }

        public float Y1 { get; set; }

        public float Z0 { get; set; }

        public float Z1 { get; set; }

        /// <summary>
        /// The larger of width and height.
        /// </summary>
        public float Size => Math.Max(X1 - X0, Y1 - Y0);
    }
}
