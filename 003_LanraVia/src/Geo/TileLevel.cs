using System;

namespace LanraVia.Geo
{
    /// <summary>
    /// Zoom levels of the web tile grid, where a tile of level z is 360 / 2^z degrees wide.
    /// </summary>
    public static class TileLevel
    {
        public const int MaxLevel = 24;

        public static double GetTileWidthDegree(int level)
        {
            return 360.0 / Math.Pow(2, level);
        }

        /// <summary>
        /// The deepest level whose tile is at least the width in degrees (0..24).
        /// </summary>
        public static int GetTileLevel(double widthDegree)
        {
            if (double.IsNaN(widthDegree) || widthDegree <= 0)
                return MaxLevel;
            int level = (int)Math.Floor(Math.Log(360.0 / widthDegree, 2));
            return Math.Max(0, Math.Min(MaxLevel, level));
        }
    }
}
