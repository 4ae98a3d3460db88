using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// The point of a diagram curve under the cursor: where it is drawn (UiX, UiY), its place
    /// (Coordinate) and its index in the points (Pos1). Ok is false when there is none.
    /// </summary>
    public class CurvePointInfo
    {
        public bool Ok { get; set; }
        public double UiX { get; set; }
        public double UiY { get; set; }
        public int Pos1 { get; set; }
        public Coordinate Coordinate { get; set; }
        /// <summary>
        /// The values of the point on both axes.
        /// </summary>
        public string Text { get; set; }

        public override string ToString() => Text ?? "";
    }
}
