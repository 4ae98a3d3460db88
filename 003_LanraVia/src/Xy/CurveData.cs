using LanraVia.Geo;

namespace LanraVia.Xy
{
    /// <summary>
    /// A curve given by its points (time or position on x, value on y).
    /// </summary>
    public class CurveData
    {
        public string Name { get; set; }

        public Segment Data { get; set; }

        /// <summary>
        /// ARGB.
        /// </summary>
        public int Color { get; set; }

        public bool Visible { get; set; } = true;
    }
}
