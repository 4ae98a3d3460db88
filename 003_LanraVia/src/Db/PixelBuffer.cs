using System;

namespace LanraVia.Db
{
    /// <summary>
    /// Pixels in memory that belong to someone else: rows of a_stride bytes from a_data on. The
    /// release action gets the handle back when the buffer is disposed.
    /// </summary>
    public class PixelBuffer<T> : IDisposable where T : struct
    {
        private readonly Action<object> _release;
        private object _handle;

        public PixelBuffer(IntPtr a_data, int a_width, int a_height, int a_stride, object a_handle, Action<object> a_release)
        {
            Data = a_data;
            Width = a_width;
            Height = a_height;
            Stride = a_stride;
            _handle = a_handle;
            _release = a_release;
        }

        public IntPtr Data { get; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public void Dispose()
        {
            if (_handle == null)
                return;
            _release?.Invoke(_handle);
            _handle = null;
        }
    }
}
