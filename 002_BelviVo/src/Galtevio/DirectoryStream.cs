/*
 * Presents the files of one directory that match the glob patterns as a read-only, seekable stream
 * of raster items, loading a file only when it is read. The constructor fixes the file list once,
 * and reads, Seek and Close then move one shared index through it.
 */
using System;
using System.IO;
using System.Linq;

namespace Galtevio
{
	public class DirectoryStream : RasterStream
	{
		long inPos;
		readonly object mutex;
		public DirectoryStream(string path, string[] globPatterns, bool sortByName = true, bool recurseSubdirs = false) {
			mutex = new object();

			DirectoryInfo di;
			SearchOption so;

			CreateItemFunc = RasterExt.Load;

			if(!System.IO.Directory.Exists(path))
				throw new DirectoryNotFoundException(nameof(path) + " = " + path);

			di = new DirectoryInfo(
				path);

			CanWrite = false;
			CanSeek = true;
			Directory = di;

			if(recurseSubdirs) {
				so = SearchOption.AllDirectories;

			} else {
				so = SearchOption.TopDirectoryOnly;
			}

			// Sorted by full path with NaturalStringComparer; without sortByName the order is
			// whatever GetFiles returns.
			if(sortByName) {
				Files =
					di
						.GetFiles(globPatterns, so)
						.OrderBy(f => f.FullName, new NaturalStringComparer(true))
						.ToArray();

			} else {
				Files =
					di
						.GetFiles(globPatterns, so)
						.ToArray();
			}
		}

		public override void Flush() {
		}

		public override void Close() {
			// Rewinds to the first file while keeping the file list.
			inPos = 0;
		}

		protected override bool ReadInternal(out RasterItem item) {
			bool res;

			// The bounds check, load and increment share one lock so concurrent readers neither
			// load the same file twice nor skip one.
			lock(mutex) {
				if(Position >= Length) {
					item = null;
					return false;
				}

				item = CreateItemFunc(
					Files[inPos].FullName);

				inPos = inPos + 1;
				res = true;
			}

			return res;
		}

		public override long Length => Files.Length;

		public override long Position { 
			get => inPos;
		}

		public override long Seek(long offset, SeekOrigin origin = SeekOrigin.Current) {
			inPos = base.Seek(
				offset,
				origin);

			return Math.Max(0L, Math.Min(inPos, Length));
		}

		public DirectoryInfo Directory { get; private set; }
		public FileInfo[] Files { get; private set; }
		public string CurrentPath {
			get {

				// Null once every file has been read, e.g. at index 5 of 5 files.
				if(Position >= Files.Length)
					return null;

				return Files[Position].FullName;
			}
		}
		public System.Func<string, RasterItem> CreateItemFunc { get; set; }
	}

}
