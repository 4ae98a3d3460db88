using System;

namespace LanraVia
{
    /// <summary>
    /// Operations on images held as pixel arrays [row, column].
    /// </summary>
    public static class BitmapOps
    {
        /// <summary>
        /// Fills dest with the part of source starting at the origin; what lies outside source
        /// stays as it is.
        /// </summary>
        public static void copyRect<T>(T[,] source, T[,] dest, PixelPoint origin)
        {
            int rows = dest.GetLength(0);
            int cols = dest.GetLength(1);
            int srcRows = source.GetLength(0);
            int srcCols = source.GetLength(1);
            int firstCol = Math.Max(0, -origin.X);
            int lastCol = Math.Min(cols, srcCols - origin.X);
            for (int r = Math.Max(0, -origin.Y); r < rows && r + origin.Y < srcRows; r++)
                for (int c = firstCol; c < lastCol; c++)
                    dest[r, c] = source[r + origin.Y, c + origin.X];
        }
    }
}
