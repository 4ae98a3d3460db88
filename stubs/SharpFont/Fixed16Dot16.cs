// Replacement for Fixed16Dot16 of SharpFont: FreeType's 16.16 fixed-point number.
using System.Runtime.InteropServices;

namespace SharpFont
{
    public struct Fixed16Dot16
    {
        private readonly int _value;

        public Fixed16Dot16(double value)
        {
            _value = (int)(value * 65536);
        }

        internal CLong Value => new CLong(_value);
    }
}
