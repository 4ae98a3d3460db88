/*
 * Opens a native stream handle for a path after checking the path. A path containing "stream:"
 * becomes non-seekable. A well-formed absolute URI must have an extension from the first list. Any
 * other path must be an existing file with an extension from the second list. The handle is opened
 * at the end of construction.
 */
using System;
using System.IO;
using System.Linq;

namespace Wj
{
    public class NativeStream : DoubleStream
    {
        static readonly string[] supportedFileFormats = new[] { ".shp", ".vrt" };
        static readonly string[] supportedArchiveFormats = new[] { ".shp", ".wms", ".wmts", ".vrt", ".raw" };

        private string _path;

        public NativeStream(string filepath) : base()
        {
            // This check comes first, so a path containing "stream:" skips both the URI check and
            // the extension check.
            if (filepath.Contains("stream:"))
            {
                SetSeekable(false);
            }
            else if (Uri.IsWellFormedUriString(filepath, UriKind.Absolute))
            {
                var ext = Path.GetExtension(filepath);
                // The extension is lowercased before matching, so ".SHP" passes, while a path with
                // no extension yields an empty string and is rejected.
                var cond1a = supportedFileFormats.Any(x => x == ext.ToLower());
                if (!cond1a)
                {
                    var msg = string.Format("The file format is not supported by the natives stream, formats allowed are: {0}", string.Join(", ", supportedFileFormats));

                    throw new UriFormatException(msg);
                }
                SetSeekable(true);
            }
            else
            {
                if (!File.Exists(filepath))
                {
                    throw new FileNotFoundException(string.Format("Missing file: {0}", filepath));
                }
                var ext = Path.GetExtension(filepath);
                var cond1a = supportedArchiveFormats.Any(x => x == ext.ToLower());
                if (!cond1a)
                {
                    var msg = string.Format("The file format is not supported by the natives stream, formats allowed are: {0}", string.Join(", ", supportedArchiveFormats));

                    throw new UriFormatException(msg);
                }
                SetSeekable(true);
            }

            this._path = filepath;
            Open();
        }

        public override void Open()
        {
            // Returns early when a handle already exists, so calling Open again does not open a
            // second native stream.
            if (_stream != IntPtr.Zero) return;

            _stream = NativeStreamApi.Open(_path);
            if (_stream == IntPtr.Zero) throw new Exception("The native stream could not be opened.");
        }

        /// <summary>
        /// Position is always read from the native handle, and the protected setter discards any
        /// value assigned to it.
        /// </summary>
        public override long Position { get => (long)NativeStreamApi.GetValue(this._stream, StreamValue.Position); protected set { } }

        public override long Seek(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // The base class computes the target position, the native stream is set to it, and the
            // position the native side then reports is returned.
            NativeStreamApi.SetValue(this._stream, StreamValue.Position, base.Seek(offset, origin));
            return Position;
        }
     }
}
