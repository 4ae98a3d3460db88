/*
 * Extension methods that shrink an image by a power of a step factor, computing the scale with HdZ
 * and resizing through OFk.rdP.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wj
{
    public static class PFL
    {
        /// <summary>
        /// Shrinks an image by stepScaleFactor raised to the power of factor, using nearest-neighbour sampling.
        /// </summary>
        /// <typeparam name="LFo"></typeparam>
        /// <param name="image"></param>
        /// <param name="factor"></param>
        /// <param name="stepScaleFactor"></param>
        /// <returns></returns>
        public static LFo[,] NdI<LFo>(this object image,
             int factor = 1, int stepScaleFactor = 2) where LFo : struct, G3P
        {
            if (factor < 0)
                new ArgumentOutOfRangeException(nameof(factor), "Factor must be greater 0");

            // A factor of 0 returns the input itself, cast to LFo[,], with no copy.
            if (factor == 0)
                return (LFo[,])image;


            // With factor 2 and step 2 this is 1/4, so an image 640 wide and 480 high becomes 160
            // by 120, with sizes truncated.
            double difFactor = HdZ(factor, stepScaleFactor);

            FwN destSize = new FwN();
            destSize.Width = (int)(Y6L.Width<LFo>(image) * difFactor);
            destSize.qZk((int)(Y6L.KTb<LFo>(image) * difFactor));

            return OFk.rdP<LFo>(image, destSize);
        }

        public static double HdZ(int factor, float stepScaleFactor = 2)
        {
            double _res;
            _res = Rpn(stepScaleFactor, factor);
            // The reciprocal turns the growth factor step^factor into a shrink scale.
            _res = 1.0 / _res;
            return _res;
        }

        internal static double Rpn(double a, double b)
        {
            return System.Math.Pow(a, b);
        }


    }
}
