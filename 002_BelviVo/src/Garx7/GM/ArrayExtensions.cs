using Wj;

namespace Garx7.GM
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Sets every element of the two-dimensional array to the value.
        /// </summary>
        public static void Fill<T>(this T[,] array, T value)
        {
            Y6L.HTc(array, value);
        }
    }
}
