namespace Wj
{
    /// <summary>
    /// Converts pixel arrays pixel by pixel into new arrays.
    /// </summary>
    public static class YpY
    {
        public static TTarget[,] OTt<TSource, TTarget>(object source, upC<TSource, TTarget> convert)
        {
            TSource[,] pixels = (TSource[,])source;
            return kTf(pixels, convert, new qwJ(0, 0, pixels.GetLength(1), pixels.GetLength(0)));
        }

        /// <summary>
        /// Converts only the given area; the result has the size of the area.
        /// </summary>
        public static TTarget[,] kTf<TSource, TTarget>(object source, upC<TSource, TTarget> convert, qwJ area)
        {
            TSource[,] pixels = (TSource[,])source;
            TTarget[,] result = new TTarget[area.La8(), area.Width];
            i11.Ii4(thread => convert(pixels[area.Y + thread.wiw, area.X + thread.fiB], ref result[thread.wiw, thread.fiB]), area.Width, area.La8());
            return result;
        }
    }
}
