// Replacement for FTVector26Dot6 of SharpFont: a vector of two 26.6 numbers.
namespace SharpFont
{
    public struct FTVector26Dot6
    {
        internal FTVector26Dot6(FT.FT_Vector vector)
        {
            X = Fixed26Dot6.FromRawValue(vector.x);
            Y = Fixed26Dot6.FromRawValue(vector.y);
        }

        public Fixed26Dot6 X { get; }
        public Fixed26Dot6 Y { get; }

        internal FT.FT_Vector ToNative()
        {
            return new FT.FT_Vector { x = X.Value, y = Y.Value };
        }
    }
}
