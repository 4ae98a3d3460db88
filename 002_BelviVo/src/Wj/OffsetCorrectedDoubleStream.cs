/*
 * Binds to a native stream chosen by integer id, marked writable and non-seekable, and exposes its
 * correction and offset values as properties. Each property read or write goes straight to the
 * native handle through a StreamValue key, so nothing is cached and the handle opened in the
 * constructor must still be open.
 */
using System;

namespace Wj
{
    public class OffsetCorrectedDoubleStream : DoubleStream
    {
        private int _id;

        public OffsetCorrectedDoubleStream(int id = 0)
          : base()
        {
           this._id = id;
           SetSeekable(false);
           SetWritable(true);
           Open();
        }

        public override void Open()
        {
            // Returns early when already open, so repeated calls keep the same handle.
            if (_stream != IntPtr.Zero) return;

            _stream = NativeStreamApi.Open(_id);
            if (_stream == IntPtr.Zero) throw new Exception("The native stream could not be opened.");
        }

        public double CorrectionRotation { get => NativeStreamApi.GetValue(_stream, StreamValue.CorrectionRotation); set => NativeStreamApi.SetValue(_stream, StreamValue.CorrectionRotation, value); }

        public double CorrectionScale { get => NativeStreamApi.GetValue(_stream, StreamValue.CorrectionScale); set => NativeStreamApi.SetValue(_stream, StreamValue.CorrectionScale, value); }

        public double State { get => NativeStreamApi.GetValue(_stream, StreamValue.State); set => NativeStreamApi.SetValue(_stream, StreamValue.State, value); }

        public double Width { get => NativeStreamApi.GetValue(_stream, StreamValue.Width); set => NativeStreamApi.SetValue(_stream, StreamValue.Width, value); }

        public double YCenterCorrectionFactor { get => NativeStreamApi.GetValue(_stream, StreamValue.YCenterCorrectionFactor); set => NativeStreamApi.SetValue(_stream, StreamValue.YCenterCorrectionFactor, value); }

        /// <summary>
        /// The transformation is read and written as a whole struct rather than through a
        /// StreamValue key.
        /// </summary>
        public TransformationInfoStruct TransformationInfo { get => NativeStreamApi.GetTransformation(_stream); set => NativeStreamApi.SetTransformation(_stream, value); }

        public double YOffset { get => NativeStreamApi.GetValue(_stream, StreamValue.YOffset); set => NativeStreamApi.SetValue(_stream, StreamValue.YOffset, value); }

        public double XOffset { get => NativeStreamApi.GetValue(_stream, StreamValue.XOffset); set => NativeStreamApi.SetValue(_stream, StreamValue.XOffset, value); }

        /// <summary>
        /// Probes ids 0, 1, 2 and so on, opening and closing each, and stops at the first id the
        /// native side refuses; if 0 and 1 open and 2 fails, the count is 2, and any id after that
        /// gap is not counted.
        /// </summary>
        public static int AvailableStreamCount
        {
            get
            {
                int count = 0;
                nint handle = NativeStreamApi.Open(count);
                while (handle != IntPtr.Zero)
                {
                    NativeStreamApi.Close(ref handle);
                    count++;
                    handle = NativeStreamApi.Open(count);
                }
                return count;
            }
        }

    }
}
