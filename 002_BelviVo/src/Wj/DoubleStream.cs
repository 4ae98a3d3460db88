using System;
using System.IO;

namespace Wj
{
    /// <summary>
    /// Base of the streams over a native stream handle: the derived class opens the handle,
    /// this class keeps it, the capabilities and the position, and closes the handle.
    /// </summary>
    public abstract class DoubleStream : IDisposable
    {
        protected nint _stream;

        public bool CanSeek { get; private set; }

        public bool CanWrite { get; private set; }

        protected void SetSeekable(bool value)
        {
            CanSeek = value;
        }

        protected void SetWritable(bool value)
        {
            CanWrite = value;
        }

        public virtual void Open()
        {
        }

        public virtual void Close()
        {
            if (_stream != IntPtr.Zero)
            {
                NativeStreamApi.Close(ref _stream);
            }
        }

        public virtual long Position { get; protected set; }

        /// <summary>
        /// Computes the new position from the origin; only seekable streams move, and the end of
        /// a stream of unknown length is no origin.
        /// </summary>
        public virtual long Seek(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            if (!CanSeek)
            {
                throw new NotSupportedException();
            }
            switch (origin)
            {
                case SeekOrigin.Begin:
                    return Math.Max(0, offset);
                case SeekOrigin.Current:
                    return Math.Max(0, Position + offset);
                default:
                    throw new NotSupportedException();
            }
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
