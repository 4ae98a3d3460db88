namespace QvxPhotos
{
    public static class PixelAccess
    {
        /// <summary>
        /// Pins a pixel buffer so that native code can write into it until the lock is disposed.
        /// </summary>
        public static PixelLock<T> Lock<T>(byte[] pixelData) where T : struct
        {
            return new PixelLock<T>(pixelData);
        }
    }
}
