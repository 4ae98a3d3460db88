namespace LanraVia.Maps
{
    /// <summary>
    /// Where the mouse hit a line or route: the point index, or the index of the line segment
    /// (from that point to the next), and the last index of the line.
    /// </summary>
    public class MouseHit
    {
        public int? PointIdx { get; set; }

        public int? LineIdx { get; set; }

        public int IdxLast { get; set; }

        public static bool HasLineIdx(MouseHit hit)
        {
            return hit != null && hit.LineIdx.HasValue;
        }
    }
}
