using System.Collections.Generic;
using LanraVia.Db;

namespace LanraVia.Xy
{
    /// <summary>
    /// A curve of the XY diagram: the mark it shows, its points and what the axes show.
    /// </summary>
    public partial class Curve
    {
        public IMark Mark { get; set; }

        public List<IMarkPoint> Points { get; set; } = new List<IMarkPoint>();

        public XAxisMode ModeX { get; set; }

        public YAxisMode ModeY { get; set; }

        /// <summary>
        /// True when the y axis starts at 0.
        /// </summary>
        public bool YStart0 { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// ARGB; 0 for the mark's own colour.
        /// </summary>
        public int Color { get; set; }
    }
}
