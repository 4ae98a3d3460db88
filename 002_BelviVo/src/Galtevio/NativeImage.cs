using System;
using Wj;

namespace Galtevio
{
    public static class NativeImage
    {
        /// <summary>
        /// Wraps a native IplImage without copying; the image stays owned by whoever made it.
        /// </summary>
        public static j1X FromHandle(IntPtr handle)
        {
            return IplImage.FromPointer(handle).ToImage();
        }
    }
}
