using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Db;

namespace LanraVia.Files
{
    /// <summary>
    /// The table of file types: extension, kind, the data they hold and, where the format has
    /// one, the bytes a file of the type starts with.
    /// </summary>
    public static class Filetypes
    {
        public class Filetype
        {
            public Filetype(string name, string extension, Subtype[] subtypes, EnumsConsts.eDatatypes datatypes, byte[] magic)
            {
                Name = name;
                Extension = extension;
                Subtypes = subtypes;
                Datatypes = datatypes;
                Magic = magic;
            }

            public string Name { get; }

            /// <summary>
            /// Lower case, with the leading dot.
            /// </summary>
            public string Extension { get; }

            public Subtype[] Subtypes { get; }

            public EnumsConsts.eDatatypes Datatypes { get; }

            /// <summary>
            /// The first bytes of every file of this type, or null where the format has none.
            /// </summary>
            public byte[] Magic { get; }

            /// <summary>
            /// True when the file does not exist here (a name of a remote listing) or its first
            /// bytes are those of the type.
            /// </summary>
            public bool MatchesBytes(string file)
            {
                if (Magic == null || !File.Exists(file))
                    return true;

                var buffer = new byte[Magic.Length];
                int read;
                using (var stream = File.OpenRead(file))
                {
                    read = stream.Read(buffer, 0, buffer.Length);
                }
                return read == Magic.Length && buffer.SequenceEqual(Magic);
            }
        }

        static readonly byte[] _sqlite = Encoding.ASCII.GetBytes("SQLite format 3\0");
        static readonly byte[] _zip = { 0x50, 0x4B, 0x03, 0x04 };
        static readonly byte[] _jpg = { 0xFF, 0xD8, 0xFF };
        static readonly byte[] _png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        static readonly byte[] _mapsforge = Encoding.ASCII.GetBytes("mapsforge binary OSM");

        const EnumsConsts.eDatatypes Marks = EnumsConsts.eDatatypes.Track | EnumsConsts.eDatatypes.Route | EnumsConsts.eDatatypes.Waypoint;

        static readonly List<Filetype> _all = new List<Filetype>
        {
            new Filetype("Qv Database", FileExtensions.Wj, new[] { Subtype.qvd, Subtype.Sqlite }, EnumsConsts.eDatatypes.Database | Marks, _sqlite),
            new Filetype("SQLite", ".sqlite", new[] { Subtype.Sqlite, Subtype.Subtype_OSMDROID_Database_Sqlite, Subtype.Subtype_RASTER, Subtype.Subtype_OFFLINE }, EnumsConsts.eDatatypes.Map, _sqlite),
            new Filetype("MBTiles", ".mbtiles", new[] { Subtype.Sqlite, Subtype.Subtype_RASTER, Subtype.Subtype_OFFLINE }, EnumsConsts.eDatatypes.Map, _sqlite),
            new Filetype("Osmdroid ZIP", ".zip", new[] { Subtype.Subtype_OSMDROID_Database_Zip }, EnumsConsts.eDatatypes.Map, _zip),
            new Filetype("Mapsforge", ".map", new[] { Subtype.DatabaseMapsforge, Subtype.Subtype_VECTOR, Subtype.Subtype_OFFLINE }, EnumsConsts.eDatatypes.Map, _mapsforge),
            new Filetype("Qv Vector map", ".qmv", new[] { Subtype.Subtype_VECTOR, Subtype.Sqlite }, EnumsConsts.eDatatypes.Map, _sqlite),
            new Filetype("Qv Raster map", ".qmz", new[] { Subtype.Subtype_RASTER, Subtype.Subtype_OFFLINE }, EnumsConsts.eDatatypes.Map, null),
            new Filetype("QBR", ".qbr", new[] { Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.Map, null),
            new Filetype("ECW", ".ecw", new[] { Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.Map, null),
            new Filetype("GeoTIFF", ".tif", new[] { Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.Map, null),
            new Filetype("GeoTIFF", ".tiff", new[] { Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.Map, null),
            new Filetype("OSM PBF", ".pbf", new[] { Subtype.Subtype_OSM_PBF }, EnumsConsts.eDatatypes.None, null),
            new Filetype("Package", ".qvxpkg", new[] { Subtype.Subtype_Package, Subtype.Subtype_UpgradePackage }, EnumsConsts.eDatatypes.None, _zip),
            new Filetype("Render theme", ".xml", new[] { Subtype.Subtype_Theme, Subtype.Subtype_Style }, EnumsConsts.eDatatypes.None, null),
            new Filetype("GPX", ".gpx", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, Marks, null),
            new Filetype("KML", ".kml", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, Marks, null),
            new Filetype("KMZ", ".kmz", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, Marks, _zip),
            new Filetype("TCX", ".tcx", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, EnumsConsts.eDatatypes.Track, null),
            new Filetype("FIT", ".fit", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, EnumsConsts.eDatatypes.Track, null),
            new Filetype("CSV", ".csv", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, Marks, null),
            new Filetype("NMEA", ".nmea", new[] { Subtype.Subtype_GEOINFORMATION_Tracks_Routes }, EnumsConsts.eDatatypes.Track, null),
            new Filetype("JPEG", ".jpg", new[] { Subtype.Photo, Subtype.Subtype_GEOINFORMATION_Geotagged_Photos, Subtype.Subtype_GEOINFORMATION_Icons }, EnumsConsts.eDatatypes.Photos, _jpg),
            new Filetype("JPEG", ".jpeg", new[] { Subtype.Photo, Subtype.Subtype_GEOINFORMATION_Geotagged_Photos }, EnumsConsts.eDatatypes.Photos, _jpg),
            new Filetype("PNG", ".png", new[] { Subtype.Photo, Subtype.Subtype_GEOINFORMATION_Icons, Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.Photos, _png),
            new Filetype("SVG", ".svg", new[] { Subtype.Subtype_GEOINFORMATION_Icons }, EnumsConsts.eDatatypes.None, null),
            new Filetype("Bitmap", ".bmp", new[] { Subtype.Subtype_GEOINFORMATION_Icons, Subtype.Subtype_RASTER }, EnumsConsts.eDatatypes.None, new byte[] { 0x42, 0x4D }),
        };

        /// <summary>
        /// Every known extension, for an "all files" filter.
        /// </summary>
        public static string[] AllExtensions => _all.Select(f => f.Extension).Distinct().ToArray();

        /// <summary>
        /// The types of a kind; Subtype.Any gives all of them.
        /// </summary>
        public static IEnumerable<Filetype> GetFiletypes(Subtype subtype)
        {
            return _all.Where(f => subtype == Subtype.Any || f.Subtypes.Contains(subtype));
        }

        /// <summary>
        /// The extensions of a kind, for a file dialog filter.
        /// </summary>
        public static string[] DialogExtensions(Subtype subtype)
        {
            return GetFiletypes(subtype).Select(f => f.Extension).Distinct().ToArray();
        }

        /// <summary>
        /// The type with this extension (with or without the dot) or name; null when unknown.
        /// </summary>
        public static Filetype Find(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            string ext = key.StartsWith(".") ? key : "." + key;
            return _all.FirstOrDefault(f => string.Equals(f.Extension, ext, StringComparison.OrdinalIgnoreCase))
                ?? _all.FirstOrDefault(f => string.Equals(f.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when the file name ends with one of the extensions (with or without dot).
        /// </summary>
        public static bool MatchExtension(string file, string[] extensions)
        {
            if (string.IsNullOrEmpty(file) || extensions == null)
                return false;
            string ext = System.IO.Path.GetExtension(file);
            return extensions.Any(e => !string.IsNullOrEmpty(e)
                && string.Equals(e.StartsWith(".") ? e : "." + e, ext, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when the file is of the kind: by its extension and, for a local file of a type
        /// with a signature, by its first bytes.
        /// </summary>
        public static bool MatchContent(string file, Subtype subtype)
        {
            if (string.IsNullOrEmpty(file))
                return false;
            string ext = System.IO.Path.GetExtension(file);
            return GetFiletypes(subtype).Any(f => string.Equals(f.Extension, ext, StringComparison.OrdinalIgnoreCase) && f.MatchesBytes(file));
        }

        /// <summary>
        /// True when there are files and each of them holds one of the data types.
        /// </summary>
        public static bool MatchContent(IEnumerable<string> files, List<EnumsConsts.eDatatypes> datatypes)
        {
            if (files == null || datatypes == null || !files.Any())
                return false;
            return files.All(file =>
            {
                var type = Find(System.IO.Path.GetExtension(file));
                return type != null && type.MatchesBytes(file) && datatypes.Any(d => d != EnumsConsts.eDatatypes.None && (type.Datatypes & d) != 0);
            });
        }
    }
}
