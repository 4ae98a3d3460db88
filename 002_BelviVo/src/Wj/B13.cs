/*
 * Runs a 2D convolution over raw float buffers. ciH packs the pointers, strides and kernel size
 * into a ConvolutionJob and passes its Run to i11.Ii4, which calls it once per output position
 * with the row in wiw and the column in fiB. ConvolveAt then writes d sums at that position,
 * shifted by half the kernel size. Gig builds a region covering the whole input and passes it to
 * rin.
 */
namespace Wj
{
    public static partial class B13
    {
        private static unsafe void ConvolveAt(x1p a, float* b, int c, int d, float* e, int f, int g, float* h, int i)
        {
            // c and i are row strides in bytes, while column offsets step four bytes per element.
            b = (float*)((int*)((byte*)b + c * a.wiw) + a.fiB);
            // Shifts the write by half the kernel on each axis, so a 3x3 kernel at row 0, column 0
            // writes to row 1, column 1.
            h = (float*)((int*)((byte*)h + i * (a.wiw + g / 2)) + (a.fiB + f / 2));
            for (int j = 0; j < d; ++j)
            {
                float* k = b + j;
                float* l = e;
                float q = 0f;
                for (int n = 0; n < g; ++n)
                {
                    int p = 0;
                    for (int o = 0; o < f; ++o)
                    {
                        q += k[p] * l[o];
                        // Taps along one kernel row are d floats apart in the source.
                        p += d;
                    }
                    k = (float*)((byte*)k + c);
                    l += f;
                }
                h[j] = q;
            }
        }

        public static unsafe void ciH(float* a, int b, int c, int d, int e, float* f, int g, int h, float* i, int j)
        {
            ConvolutionJob l = new ConvolutionJob();
            l.source = a;
            l.sourceStride = d;
            l.count = e;

            l.kernel = f;
            l.kernelWidth = g;
            l.kernelHeight = h;
            l.target = i;
            l.targetStride = j;

            // Only positions where the whole kernel fits are visited: b=10, c=8 with a 3x3 kernel
            // gives 7 columns by 5 rows.
            i11.Ii4(l.Run, b - l.kernelWidth, c - l.kernelHeight);
        }

        private sealed class ConvolutionJob
        {
            public unsafe float* source;
            public int sourceStride;
            public int count;

            public unsafe float* kernel;
            public int kernelWidth;
            public int kernelHeight;
            public unsafe float* target;
            public int targetStride;

            internal unsafe void Run(x1p thread)
            {
                B13.ConvolveAt(thread, source, sourceStride, count, kernel, kernelWidth, kernelHeight, target, targetStride);
            }
        }

        public static float[,] Gig(this object a, object b)
        {
            qwJ i = new qwJ(0, 0, Y6L.Width<float>(a), Y6L.KTb<float>(a));
            return (float[,])rin(a, b, i);
        }
    }
}
