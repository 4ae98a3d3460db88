// Replacement for FTVector of SharpFont: a vector of two 16.16 numbers.
namespace SharpFont
{
    public struct FTVector
    {
        public FTVector(Fixed16Dot16 x, Fixed16Dot16 y)
        {
            X = x;
            Y = y;
        }

        public Fixed16Dot16 X { get; }
        public Fixed16Dot16 Y { get; }
    }
}
