// Replacement for Fixed26Dot6 of SharpFont: FreeType's 26.6 fixed-point number (pixels * 64).
using System.Runtime.InteropServices;

namespace SharpFont
{
    public struct Fixed26Dot6
    {
        private readonly int _value;

        private Fixed26Dot6(int value)
        {
            _value = value;
        }

        internal CLong Value => new CLong(_value);

        internal static Fixed26Dot6 FromRawValue(CLong value)
        {
            return new Fixed26Dot6((int)value.Value);
        }

        public static implicit operator Fixed26Dot6(int value)
        {
            return new Fixed26Dot6(value << 6);
        }

        public static explicit operator Fixed26Dot6(float value)
        {
            return new Fixed26Dot6((int)(value * 64));
        }

        /// <summary>
        /// Whole pixels, rounded down.
        /// </summary>
        public static explicit operator int(Fixed26Dot6 value)
        {
            return value._value >> 6;
        }
    }
}
