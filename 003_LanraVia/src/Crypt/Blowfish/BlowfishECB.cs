using System;
using System.Numerics;

namespace LanraVia.Crypt.Blowfish
{
    /// <summary>
    /// The Blowfish block cipher (64 bit blocks, big-endian words) in ECB mode. Its initial
    /// tables are the hexadecimal digits of pi, computed once (Machin's formula).
    /// </summary>
    public class BlowfishECB
    {
        const int Rounds = 16;

        static readonly Lazy<uint[]> _piWords = new Lazy<uint[]>(() => PiWords(18 + 4 * 256));

        readonly uint[] _p = new uint[Rounds + 2];
        readonly uint[,] _s = new uint[4, 256];

        /// <summary>
        /// The fractional hexadecimal digits of pi as 32 bit words.
        /// </summary>
        static uint[] PiWords(int count)
        {
            int bits = count * 32 + 64;
            BigInteger one = BigInteger.One << bits;
            BigInteger Atan(int x)
            {
                BigInteger sum = 0, term = one / x, x2 = x * x;
                for (int n = 1; term != 0; n += 2)
                {
                    sum += (n % 4 == 1 ? term : -term) / n;
                    term /= x2;
                }
                return sum;
            }
            BigInteger pi = 16 * Atan(5) - 4 * Atan(239);
            BigInteger fraction = pi - (3 * one);
            var words = new uint[count];
            for (int i = 0; i < count; i++)
                words[i] = (uint)((fraction >> (bits - 32 * (i + 1))) & 0xFFFFFFFF);
            return words;
        }

        public BlowfishECB(byte[] key)
        {
            var pi = _piWords.Value;
            Array.Copy(pi, _p, _p.Length);
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 256; j++)
                    _s[i, j] = pi[_p.Length + i * 256 + j];

            if (key != null && key.Length > 0)
            {
                int k = 0;
                for (int i = 0; i < _p.Length; i++)
                {
                    uint data = 0;
                    for (int b = 0; b < 4; b++)
                        data = (data << 8) | key[k++ % key.Length];
                    _p[i] ^= data;
                }
            }

            uint l = 0, r = 0;
            for (int i = 0; i < _p.Length; i += 2)
            {
                Encrypt(ref l, ref r);
                _p[i] = l;
                _p[i + 1] = r;
            }
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 256; j += 2)
                {
                    Encrypt(ref l, ref r);
                    _s[i, j] = l;
                    _s[i, j + 1] = r;
                }
        }

        uint F(uint x)
        {
            return ((_s[0, x >> 24] + _s[1, (x >> 16) & 0xFF]) ^ _s[2, (x >> 8) & 0xFF]) + _s[3, x & 0xFF];
        }

        void Encrypt(ref uint l, ref uint r)
        {
            for (int i = 0; i < Rounds; i += 2)
            {
                l ^= _p[i];
                r ^= F(l);
                r ^= _p[i + 1];
                l ^= F(r);
            }
            l ^= _p[Rounds];
            r ^= _p[Rounds + 1];
            (l, r) = (r, l);
        }

        void Decrypt(ref uint l, ref uint r)
        {
            for (int i = Rounds + 1; i > 1; i -= 2)
            {
                l ^= _p[i];
                r ^= F(l);
                r ^= _p[i - 1];
                l ^= F(r);
            }
            l ^= _p[1];
            r ^= _p[0];
            (l, r) = (r, l);
        }

        /// <summary>
        /// Decrypts each whole 8 byte block; a shorter rest stays as it is.
        /// </summary>
        public byte[] Decrypt_ECB(byte[] data)
        {
            var result = (byte[])data.Clone();
            for (int o = 0; o + 8 <= result.Length; o += 8)
            {
                uint l = (uint)(result[o] << 24 | result[o + 1] << 16 | result[o + 2] << 8 | result[o + 3]);
                uint r = (uint)(result[o + 4] << 24 | result[o + 5] << 16 | result[o + 6] << 8 | result[o + 7]);
                Decrypt(ref l, ref r);
                for (int b = 0; b < 4; b++)
                {
                    result[o + b] = (byte)(l >> (24 - 8 * b));
                    result[o + 4 + b] = (byte)(r >> (24 - 8 * b));
                }
            }
            return result;
        }
    }
}
