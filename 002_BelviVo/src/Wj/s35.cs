/*
 * Packs four-channel byte colors into an int and compares them with a tolerance taken from the
 * reference's alpha.
 */
namespace Wj
{
    using System;

    public static class s35
    {
        public static int rPS(this H3X<byte> color)
        {
            // Alpha lands in the top byte, so any alpha of 128 or more makes the result negative.
            return 0
                | (color.APg & 255) << 24
                | (color.LPn & 255) << 16
                | (color.QPH & 255) << 8
                | (color.tPf & 255);
        }

        public static bool TPB(this H3X<byte> color, H3X<byte> reference)
        {
            // Reference alpha sets the tolerance: 245 gives δ 10, so red 105 against 100 passes.
            // Alpha 255 (δ 0) or below 155 (δ over 100) requires an exact match, and color's own
            // alpha is never compared.
            var δ = 255 - reference.APg;

            if (δ <= 0 || δ > 100)
                return color.tPf == reference.tPf && color.QPH == reference.QPH && color.LPn == reference.LPn;
            else
            {
                if (Math.Abs(color.LPn - reference.LPn) > δ)
                    return false;

                if (Math.Abs(color.QPH - reference.QPH) > δ)
                    return false;

                if (Math.Abs(color.tPf - reference.tPf) > δ)
                    return false;
            }
            return true;
        }

    }
}
