using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// GeoJSON files of vector data prepared for import: each goes into a folder named after it,
    /// as markers.geojson (points), regions.geojson (polygons) or network.geojson (lines).
    /// </summary>
    public static class Geojson
    {
        /// <summary>
        /// Puts the file into its folder beside it (named by a_nameParts: the parts of the file
        /// name, the extension first) and tells the kind of its first geometry. Only GeoJSON can
        /// be taken (a_convertible says the caller may hand other vector files; they are
        /// refused). a_table and a_layer are the table and layer of a file of several; 0 and
        /// null for a single one.
        /// </summary>
        public static async Task<FileNamePathMarkInfo> CreateTable(string a_file, string[] a_nameParts, string a_table, int a_layer, bool a_convertible)
        {
            string ext = Path.GetExtension(a_file).ToLowerInvariant();
            if (ext != ".geojson" && ext != ".json")
                throw new NotSupportedException(a_file);
            string text = await File.ReadAllTextAsync(a_file);
            var json = JObject.Parse(text);
            var geometry = (json["features"] as JArray)?.FirstOrDefault()?["geometry"] ?? json["geometry"] ?? json;
            string type = (string)geometry?["type"] ?? "";
            eDatatypes kind = type.EndsWith("Point") ? eDatatypes.Points : type.EndsWith("Polygon") ? eDatatypes.Polygons : eDatatypes.Line;
            string name = string.Join(".", a_nameParts.Skip(1).Reverse());
            string folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(a_file)), string.IsNullOrEmpty(name) ? Path.GetFileNameWithoutExtension(a_file) : name);
            Directory.CreateDirectory(folder);
            string target = kind == eDatatypes.Points ? "markers.geojson" : kind == eDatatypes.Polygons ? "regions.geojson" : "network.geojson";
            await File.WriteAllTextAsync(Path.Combine(folder, target), text);
            return new FileNamePathMarkInfo { FileType = kind, DestinationFile = folder };
        }
    }
}
