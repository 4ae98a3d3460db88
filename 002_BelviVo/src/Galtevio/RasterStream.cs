using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Galtevio
{
	/// <summary>
	/// A sequence of images read one after another; enumerating reads from Position until the
	/// source gives no further item.
	/// </summary>
	public abstract class RasterStream : IEnumerable<RasterItem>
	{
		public bool CanSeek { get; protected set; }
		public bool CanWrite { get; protected set; }
		public abstract long Length { get; }
		public virtual long Position { get; protected set; }

		public virtual void Flush() {
		}

		public virtual void Close() {
		}

		protected abstract bool ReadInternal(out RasterItem item);

		/// <summary>
		/// Returns the new position, unclamped; a stream that cannot seek throws.
		/// </summary>
		public virtual long Seek(long offset, SeekOrigin origin = SeekOrigin.Current) {
			if(!CanSeek)
				throw new NotSupportedException();

			long pos;
			switch(origin) {
				case SeekOrigin.Begin:
					pos = offset;
					break;
				case SeekOrigin.End:
					pos = Length + offset;
					break;
				default:
					pos = Position + offset;
					break;
			}
			return pos;
		}

		public IEnumerator<RasterItem> GetEnumerator() {
			while(ReadInternal(out RasterItem item))
				yield return item;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
