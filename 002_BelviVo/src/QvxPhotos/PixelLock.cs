using System;
using System.Runtime.InteropServices;

namespace QvxPhotos
{
    /// <summary>
    /// A pinned pixel buffer of T pixels; ImageData is its address while the lock lasts.
    /// </summary>
    public class PixelLock<T> : IDisposable where T : struct
    {
        private GCHandle _handle;

        public PixelLock(byte[] pixelData)
        {
            _handle = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
        }

        public IntPtr ImageData => _handle.IsAllocated ? _handle.AddrOfPinnedObject() : IntPtr.Zero;

        public void Dispose()
        {
            if (_handle.IsAllocated)
            {
                _handle.Free();
            }
        }
    }
}
