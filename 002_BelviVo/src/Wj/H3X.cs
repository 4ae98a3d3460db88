/*
 * Defines a four-channel color struct holding blue, green, red and alpha, with channel-wise
 * equality and a conversion that drops alpha into s3F<byte>. It also computes a gray level through
 * that conversion, unpacks a color from an int, and offers factory methods for fixed colors. s35
 * supplies the reverse packing and a tolerance comparison for these values.
 */
using System;
using Galtevio;

namespace Wj
{
    #pragma warning disable 660, 661
    public struct H3X<TChannel> : U3z<TChannel>, F3g, G3P, h3n<TChannel> where TChannel : struct
    {
        public TChannel tPf;
        public TChannel QPH;
        public TChannel LPn;
        public TChannel APg;

        public H3X(TChannel blue, TChannel green, TChannel red, TChannel alpha)
        {
            this.tPf = blue;
            this.QPH = green;
            this.LPn = red;
            this.APg = alpha;
        }

        public override string ToString() => string.Format(SJ0.Q903(16444), this.tPf, this.QPH, this.LPn, this.APg);

        /// <summary>
        /// Compares all four channels with Equals, so colors that differ only in alpha are unequal.
        /// </summary>
        public bool xP9(H3X<TChannel> other)
        {
            return this.APg.Equals(other.APg) && this.LPn.Equals(other.LPn) && this.QPH.Equals(other.QPH) && this.tPf.Equals(other.tPf);
        }

        /// <summary>
        /// Copies only the three color channels; alpha has no counterpart in s3F and is dropped.
        /// </summary>
        public static void bPl(H3X<byte> color, ref s3F<byte> result)
        {
            result.E0o = color.tPf;
            result.J0E = color.QPH;
            result.C0C = color.LPn;
        }

        /// <summary>
        /// Because this goes through bPl, alpha has no effect on the gray value, which uses the
        /// same 2:5:1 weighting as s3F&lt;byte&gt;.i04.
        /// </summary>
        public static void UPQ(H3X<byte> color, ref Luminance<byte> gray)
        {
            var c = default(s3F<byte>);
            bPl(color, ref c);
            s3F<byte>.i04(c, ref gray);
        }

        /// <summary>
        /// Maps bytes 0..3 of BitConverter.GetBytes to blue, green, red and alpha; on a
        /// little-endian machine this reverses s35.rPS, so the int with bits 0xFF102030 gives blue
        /// 0x30, green 0x20, red 0x10, alpha 0xFF.
        /// </summary>
        public static H3X<byte> FPF(int value)
        {
            var bytes = BitConverter.GetBytes(value);
            return new H3X<byte>(bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        /// <summary>
        /// Unlike the other factories, this sets alpha to 0 as well as every color channel, giving
        /// an all-zero value.
        /// </summary>
        public static H3X<byte> cPK() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 0,
            LPn = 0,
            APg = 0
        };

        public static H3X<byte> bP5() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 0,
            LPn = 0,
            APg = 255
        };

        public static H3X<byte> bPs() => new H3X<byte>()
        {
            tPf = 255,
            QPH = 255,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> OP0() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 255,
            LPn = 0,
            APg = 255
        };

        public static H3X<byte> WPk() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 128,
            LPn = 0,
            APg = 255
        };

        public static H3X<byte> JPi() => new H3X<byte>()
        {
            tPf = 255,
            QPH = 0,
            LPn = 0,
            APg = 255
        };

        public static H3X<byte> lPr() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 0,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> JPh() => new H3X<byte>()
        {
            tPf = 128,
            QPH = 128,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> QPI() => new H3X<byte>()
        {
            tPf = 0,
            QPH = 255,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> aPy() => new H3X<byte>()
        {
            tPf = 128,
            QPH = 255,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> uPv() => new H3X<byte>()
        {
            tPf = 200,
            QPH = 255,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> VPx() => new H3X<byte>()
        {
            tPf = 255,
            QPH = 0,
            LPn = 255,
            APg = 255
        };

        public static H3X<byte> OP1() => new H3X<byte>()
        {
            tPf = 255,
            QPH = 128,
            LPn = 255,
            APg = 255
        };

        /// <summary>
        /// Uses the constructor, whose argument order is blue, green, red, alpha, to put 221 in
        /// each color channel with full alpha.
        /// </summary>
        public static H3X<byte> lPM() => new H3X<byte>(221, 221, 221, 255);


    }
}
