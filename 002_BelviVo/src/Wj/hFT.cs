/*
 * Extracts a rectangle at a possibly fractional position from an image by bilinear interpolation.
 * Each public entry point allocates a result array sized from the region, wraps source and result
 * in J19 views, and hands both to one unsafe routine. That routine walks every channel, row and
 * column with raw float pointers. The views are disposed once the copy finishes, and the plain
 * array is returned.
 */
using System;
using System.Runtime.CompilerServices;
using Galtevio;

namespace Wj
{
    public static class hFT
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public static Luminance<float>[,] i5o(this object image, Pwc region)
        {
            // Rows come from region.FIY() and columns from region.Width, and the int casts
            // truncate both toward zero.
            Luminance<float>[,] result = new Luminance<float>[(int)region.FIY(), (int)region.Width];

            using (J19<Luminance<float>> source = Y6L.mTd<Luminance<float>>(image))
            {
                using (J19<Luminance<float>> target = Y6L.mTd<Luminance<float>>(result))
                    InterpolateRegion<Luminance<float>>(source, region.Location, target);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] p5E<TColor>(this object image, Pwc region) where TColor : struct, h3n<float>
        {
            TColor[,] result = new TColor[(int)region.FIY(), (int)region.Width];

            using (J19<TColor> source = Y6L.mTd<TColor>(image))
            {
                using (J19<TColor> target = Y6L.mTd<TColor>(result))
                    InterpolateRegion<TColor>(source, region.Location, target);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] j5C<TColor>(this J19<TColor> source, Pwc region) where TColor : struct, h3n<float>
        {
            TColor[,] result = new TColor[(int)region.FIY(), (int)region.Width];

            // Only the target view is created and disposed here; the source view belongs to the
            // caller and stays open.
            using (J19<TColor> target = Y6L.mTd<TColor>(result))
                InterpolateRegion<TColor>(source, region.Location, target);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
private static unsafe void InterpolateRegion<TColor>(J19<TColor> source, Qwb offset, J19<TColor> target) where TColor : struct
        {
            // The integer part of the offset selects the top-left source pixel and the fractional
            // part sets the weights, which are the same for every output pixel. Example: X 3.25
            // and Y 1.5 give left 3 and top 1. The weights are then top-left 0.375, top-right
            // 0.125, bottom-right 0.125 and bottom-left 0.375, which sum to 1.
            int left = (int)offset.X;
            int top = (int)offset.Y;
            float fractionX = offset.X - left;
            float fractionY = offset.Y - top;
            float inverseX = 1 - fractionX;
            float inverseY = 1 - fractionY;
            float topLeftWeight = inverseX * inverseY;
            float topRightWeight = fractionX * inverseY;
            float bottomRightWeight = fractionX * fractionY;
            float bottomLeftWeight = inverseX * fractionY;
            int width = target.Width;
            int height = target.Height;

            // Each sample also reads one pixel to the right and one below. So a region reaching
            // exactly the right or bottom edge is accepted but loses its last column or row, which
            // is left unwritten in the target.
            if (left + width > source.Width || top + height > source.Height)
                throw new Exception(SJ0.Q903(15170));

            if (left + width == source.Width)
                width--;

            if (top + height == source.Height)
                height--;

            int channels = source.ColorInfo.X0L();
            int sourceStride = source.Stride;
            // Padding is the stride minus width times W0f(). Adding it after a row of width steps
            // moves the pointer to the start of the next row, and it grows when width has been
            // trimmed.
            int sourcePadding = source.Stride - width * source.ColorInfo.W0f();
            int targetPadding = target.Stride - width * target.ColorInfo.W0f();

            // Channels are interleaved, so each pass starts at its own channel offset and steps by
            // the channel count, filling one channel of every pixel before the next.
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourcePixel = (float*)(void*)(IntPtr)source.GetData(top, left) + channel;
                float* targetPixel = (float*)(void*)(IntPtr)target.ImageData + channel;

                for (int row = 0; row < height; row++)
                {
                    for (int column = 0; column < width; column++)
                    {
                        // The pixel below lies one source stride further on in bytes, while the
                        // right-hand neighbours sit the channel count in floats ahead.
                        float* belowPixel = (float*)((byte*)sourcePixel + sourceStride);
                        float topLeft = *sourcePixel;
                        float topRight = sourcePixel[channels];
                        float bottomLeft = *belowPixel;
                        float bottomRight = belowPixel[channels];

                        *targetPixel = topLeftWeight * topLeft + topRightWeight * topRight + bottomRightWeight * bottomRight + bottomLeftWeight * bottomLeft;

                        sourcePixel += channels;
                        targetPixel += channels;
                    }

                    sourcePixel = (float*)((byte*)sourcePixel + sourcePadding);
                    targetPixel = (float*)((byte*)targetPixel + targetPadding);
                }
            }
        }
    }
}
