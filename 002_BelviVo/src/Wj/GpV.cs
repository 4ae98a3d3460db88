namespace Wj
{
    /// <summary>
    /// Flips and transposes pixel arrays into new arrays.
    /// </summary>
    public static class GpV
    {
        public static TColor[,] gTj<TColor>(TColor[,] image, ept direction)
        {
            int height = image.GetLength(0);
            int width = image.GetLength(1);
            bool horizontal = (direction & ept.Horizontal) != 0;
            bool vertical = (direction & ept.Vertical) != 0;
            TColor[,] result = new TColor[height, width];
            for (int row = 0; row < height; row++)
            {
                int sourceRow = vertical ? height - 1 - row : row;
                for (int column = 0; column < width; column++)
                {
                    result[row, column] = image[sourceRow, horizontal ? width - 1 - column : column];
                }
            }
            return result;
        }

        /// <summary>
        /// Rows become columns: the pixel at [r, c] moves to [c, r].
        /// </summary>
        public static TColor[,] JTO<TColor>(TColor[,] image)
        {
            int height = image.GetLength(0);
            int width = image.GetLength(1);
            TColor[,] result = new TColor[width, height];
            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++)
                {
                    result[column, row] = image[row, column];
                }
            }
            return result;
        }
    }
}
