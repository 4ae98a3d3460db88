using System;
using System.IO;

namespace LanraVia.Files
{
    /// <summary>
    /// Name, date, size and place of a file, local or on a foreign store.
    /// </summary>
    public class FileProperties
    {
        /// <summary>
        /// Reads the properties of a local file or folder.
        /// </summary>
        public FileProperties(string localpathfile)
        {
            LocalPathFile = localpathfile;
            Name = System.IO.Path.GetFileName(localpathfile);
            IsFromDir = Directory.Exists(localpathfile);
            if (IsFromDir)
            {
                var info = new DirectoryInfo(localpathfile);
                Date = info.LastWriteTimeUtc;
                ReadOnly = info.Attributes.HasFlag(FileAttributes.ReadOnly);
            }
            else if (File.Exists(localpathfile))
            {
                var info = new FileInfo(localpathfile);
                Date = info.LastWriteTimeUtc;
                SizeBytes = info.Length;
                ReadOnly = info.IsReadOnly;
            }
        }

        public FileProperties(string localpathfile, DateTime date, long sizebytes, bool readOnly)
        {
            LocalPathFile = localpathfile;
            Name = System.IO.Path.GetFileName(localpathfile);
            Date = date;
            SizeBytes = sizebytes;
            ReadOnly = readOnly;
            IsFromDir = Directory.Exists(localpathfile);
        }

        /// <summary>
        /// A file of a foreign store: not downloaded yet, so LocalPathFile is null until
        /// SetDownloaded is called.
        /// </summary>
        public FileProperties(object foreignsource, string name, DateTime date, long sizebytes, bool readOnly)
        {
            ForeignSource = foreignsource;
            Name = name;
            Date = date;
            SizeBytes = sizebytes;
            ReadOnly = readOnly;
        }

        public string LocalPathFile { get; private set; }

        public string Name { get; private set; }

        public DateTime Date { get; private set; }

        public long SizeBytes { get; private set; }

        public bool ReadOnly { get; private set; }

        /// <summary>
        /// The entry of the foreign store (a cloud or device listing) this file came from.
        /// </summary>
        public object ForeignSource { get; private set; }

        public bool IsFromDir { get; private set; }

        public string Folder => LocalPathFile == null ? null : System.IO.Path.GetDirectoryName(LocalPathFile);

        public void SetDownloaded(string localpathfile)
        {
            LocalPathFile = localpathfile;
        }

        public override string ToString()
        {
            return LocalPathFile ?? Name;
        }
    }
}
