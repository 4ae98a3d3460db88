// Replacement for KmzFile of SharpKml.Engine: a KMZ archive, a zip holding a KML file and the files
// it links to.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SharpKml.Engine
{
    public class KmzFile
    {
        private const string DefaultKml = "doc.kml";

        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        private KmzFile()
        {
        }

        public IEnumerable<string> Files => _files.Keys;

        public static KmzFile Create(KmlFile kml)
        {
            var kmz = new KmzFile();
            using (var stream = new MemoryStream())
            {
                kml.Save(stream);
                kmz.AddFile(DefaultKml, stream.ToArray());
            }
            return kmz;
        }

        public static KmzFile Open(Stream stream)
        {
            var kmz = new KmzFile();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    using (var data = new MemoryStream())
                    using (Stream entryStream = entry.Open())
                    {
                        entryStream.CopyTo(data);
                        kmz.AddFile(entry.FullName, data.ToArray());
                    }
                }
            }
            return kmz;
        }

        public void AddFile(string path, byte[] data)
        {
            _files[path] = data;
        }

        public byte[] ReadFile(string path)
        {
            return _files.TryGetValue(path, out byte[] data) ? data : null;
        }

        /// <summary>
        /// The text of the first KML file in the archive, or null.
        /// </summary>
        public string ReadKml()
        {
            string path = _files.Keys.FirstOrDefault(p => p.EndsWith(".kml", StringComparison.OrdinalIgnoreCase));
            if (path == null)
                return null;
            using (var reader = new StreamReader(new MemoryStream(_files[path])))
                return reader.ReadToEnd();
        }

        public void Save(Stream stream)
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (var file in _files)
                {
                    using (Stream entry = zip.CreateEntry(file.Key).Open())
                        entry.Write(file.Value, 0, file.Value.Length);
                }
            }
        }
    }
}
