/*
 * Defines a three-channel color struct, generic over its channel type, whose fields hold blue,
 * green and red. It also defines a reflection helper that turns any G3P struct into an array of
 * its field values. Byte-specific static methods build fixed colors or read one from a packed int.
 * Converters fill caller-supplied ref structs with a gray level, a four-channel color or an HSV
 * triple, and G3c and H3X call these converters instead of repeating the arithmetic.
 */
namespace Wj
{
    using System;
    using System.Reflection;
    using Galtevio;

    public static class SBg
    {
        /// <summary>
        /// Reads each instance field through reflection and converts it with Convert.ChangeType, so
        /// a field value that cannot convert to TValue throws; the array length equals the field
        /// count.
        /// </summary>
        public static TValue[] F0w<TStruct, TValue>(this TStruct value) where TStruct : G3P where TValue : struct
        {
            // ~BindingFlags.Static sets every other flag, including Instance, Public and
            // NonPublic, so private instance fields are read as well.
            var fields = typeof(TStruct).GetFields(~BindingFlags.Static);
            var values = new TValue[fields.Length];

            for (var i = 0; i < fields.Length; i++)
            {
                var fieldValue = fields[i].GetValue(value);
                values[i] = (TValue)Convert.ChangeType(fieldValue, typeof(TValue));
            }

            return values;
        }
    }
#pragma warning disable 660, 661
    public struct s3F<TChannel> : m3V<TChannel>, g3t, G3P, h3n<TChannel> where TChannel : struct
    {

        public TChannel E0o;
        public TChannel J0E;
        public TChannel C0C;

        public s3F(TChannel blue, TChannel green, TChannel red)
        {
            this.E0o = blue;
            this.J0E = green;
            this.C0C = red;
        }

        public override string ToString() => string.Format(SJ0.Q903(16396), this.E0o, this.J0E, this.C0C);

        /// <summary>
        /// Takes bytes 0, 1 and 2 of BitConverter.GetBytes as blue, green and red and ignores byte
        /// 3; on a little-endian machine 0x00112233 gives blue 0x33, green 0x22, red 0x11.
        /// </summary>
        public static s3F<byte> r02(int value)
        {
            var bytes = BitConverter.GetBytes(value);
            return new s3F<byte>(bytes[0], bytes[1], bytes[2]);
        }

        public static s3F<byte> O0m() => new s3F<byte>()
        {
            E0o = 0,
            J0E = 0,
            C0C = 255
        };

        public static s3F<byte> K0U() => new s3F<byte>()
        {
            E0o = 255,
            J0E = 0,
            C0C = 0
        };

        public static s3F<byte> b0j() => new s3F<byte>()
        {
            E0o = 0,
            J0E = 255,
            C0C = 0
        };

        public static s3F<byte> v0O() => new s3F<byte>()
        {
            E0o = 0,
            J0E = 0,
            C0C = 0
        };

        public static s3F<byte> T0Y() => new s3F<byte>()
        {
            E0o = 255,
            J0E = 255,
            C0C = 255
        };

        public static void i04(s3F<byte> color, ref Luminance<byte> gray)
        {
            // Weights red 2, green 5 and blue 1, which sum to 8, so the shift by 3 keeps the
            // result within 0..255: white gives 2040 >> 3 = 255, pure red gives 510 >> 3 = 63.
            var c = (int)(color.C0C * 2 + color.J0E * 4 + color.J0E + color.E0o) >> 3;
            gray.Value = (byte)c;
        }

        public static void o08(s3F<byte> color, ref H3X<byte> result)
        {
            result.tPf = color.E0o;
            result.QPH = color.J0E;
            result.LPn = color.C0C;
            result.APg = 255;
        }

        public static void q0V(s3F<byte> color, ref H3X<byte> result, byte alpha = 255)
        {
            result.tPf = color.E0o;
            result.QPH = color.J0E;
            result.LPn = color.C0C;
            result.APg = alpha;
        }

        public static void o0R(s3F<byte> color, ref Hsv<byte> hsv)
        {
            var min = (byte)(color.C0C < color.J0E ? (color.C0C < color.E0o ? color.C0C : color.E0o) : (color.J0E < color.E0o ? color.J0E : color.E0o));

            var max = (byte)(color.C0C > color.J0E ? (color.C0C > color.E0o ? color.C0C : color.E0o) : (color.J0E > color.E0o ? color.J0E : color.E0o));
            hsv.Value = max;

            if (hsv.Value == 0)
            {
                hsv.Hue = 0;
                hsv.Saturation = 0;
                return;
            }

            // Value is max, and a zero max has already returned above, so this division is never
            // by zero.
            hsv.Saturation = (byte)(255 * (max - min) / max);

            if (hsv.Saturation == 0)
            {
                hsv.Hue = 0;
                return;
            }

            int hue;

            if (max == color.C0C)
            {
                // Hue is computed in degrees with integer division truncating toward zero; red
                // 255, green 128, blue 0 gives 60 * 128 / 255 = 30.
                hue = 60 * (color.J0E - color.E0o) / (max - min);
                if (hue < 0)
                {
                    hue += 360;
                }

            }
            else if (max == color.J0E)
            {
                hue = 120 + 60 * (color.E0o - color.C0C) / (max - min);
            }
            else
            {
                hue = 240 + 60 * (color.C0C - color.J0E) / (max - min);
            }

            // Halving maps degrees 0..359 into a byte as 0..179, so the example above stores 15.
            hsv.Hue = (byte)(hue / 2);
        }


    }
}
