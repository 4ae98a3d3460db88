namespace Garx7.GM
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Sets every element of the two-dimensional array to the value.
        /// </summary>
        public static void Fill<T>(this T[,] array, T value)
        {
            for (int y = 0; y < array.GetLength(0); y++)
            {
                for (int x = 0; x < array.GetLength(1); x++)
                {
                    array[y, x] = value;
                }
            }
        }
    }
}
