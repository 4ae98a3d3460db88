// Replacement for FTMatrix of SharpFont: a 2x2 matrix of 16.16 numbers, given by its rows.
namespace SharpFont
{
    public struct FTMatrix
    {
        private readonly FTVector _row0;
        private readonly FTVector _row1;

        public FTMatrix(FTVector row0, FTVector row1)
        {
            _row0 = row0;
            _row1 = row1;
        }

        internal FT.FT_Matrix ToNative()
        {
            return new FT.FT_Matrix { xx = _row0.X.Value, xy = _row0.Y.Value, yx = _row1.X.Value, yy = _row1.Y.Value };
        }
    }
}
