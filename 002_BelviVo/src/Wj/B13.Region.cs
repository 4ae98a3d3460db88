namespace Wj
{
    public static partial class B13
    {
        /// <summary>
        /// Convolves the region of a float array with a float kernel; the result has the size of
        /// the region, and the border that the kernel cannot reach keeps zero.
        /// </summary>
        private static unsafe object rin(object image, object kernel, qwJ region)
        {
            float[,] weights = (float[,])kernel;
            float[,] result = new float[region.La8(), region.Width];
            using (J19<float> source = Y6L.ATs<float>(image, region))
            using (J19<float> kernelImage = Y6L.mTd<float>(weights))
            using (J19<float> target = Y6L.mTd<float>(result))
            {
                ciH((float*)source.ImageData, region.Width, region.La8(), source.Stride, 1,
                    (float*)kernelImage.ImageData, weights.GetLength(1), weights.GetLength(0),
                    (float*)target.ImageData, target.Stride);
            }
            return result;
        }
    }
}
