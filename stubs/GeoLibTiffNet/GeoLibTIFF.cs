// Replacement for GeoLibTIFF of the GeoTIFF wrapper (GeoLibTiffNet), which read a file's
// georeferencing through libgeotiff: reads the GeoTIFF tags with the served managed libtiff port
// BitMiracle.LibTiff.NET.
using System;
using System.Collections.Generic;
using System.Text;
using BitMiracle.LibTiff.Classic;

namespace GeoLibTiffNet
{
    public static class GeoLibTIFF
    {
        private const int ModelTypeProjected = 1;
        private const int ModelTypeGeographic = 2;

        private static readonly TiffFieldInfo[] GeoTiffFields =
        {
            new TiffFieldInfo(TiffTag.GEOTIFF_MODELPIXELSCALETAG, -1, -1, TiffType.DOUBLE, FieldBit.Custom, true, true, "ModelPixelScale"),
            new TiffFieldInfo(TiffTag.GEOTIFF_MODELTIEPOINTTAG, -1, -1, TiffType.DOUBLE, FieldBit.Custom, true, true, "ModelTiepoint"),
            new TiffFieldInfo(TiffTag.GEOTIFF_MODELTRANSFORMATIONTAG, -1, -1, TiffType.DOUBLE, FieldBit.Custom, true, true, "ModelTransformation"),
            new TiffFieldInfo(TiffTag.GEOTIFF_GEOKEYDIRECTORYTAG, -1, -1, TiffType.SHORT, FieldBit.Custom, true, true, "GeoKeyDirectory"),
        };

        private static readonly Tiff.TiffExtendProc ParentExtender;

        static GeoLibTIFF()
        {
            ParentExtender = Tiff.SetTagExtender(ExtendTags);
        }

        /// <summary>
        /// Georeferencing of a GeoTIFF whose first page is width x height pixels: the image corners
        /// as control points [pixel x, pixel y, model x, model y], whether model coordinates are
        /// longitude/latitude, the EPSG codes of the GeoKeys, Proj4 parameters where the code is
        /// WGS84 or a WGS84 UTM zone, and a text listing what was found. False when the file has no
        /// tie point with pixel scale and no transformation.
        /// </summary>
        public static bool GetGeoInfos(string fileName, int width, int height, ref string projParams, ref List<List<double>> gcps,
            ref bool latLon, ref int epsgCode, ref int epsgGeog, ref int epsgPrj, ref int epsgVert, ref string geotiffInfo)
        {
            using (Tiff tiff = Tiff.Open(fileName, "r"))
            {
                if (tiff == null)
                    return false;
                double[] scale = Doubles(tiff, TiffTag.GEOTIFF_MODELPIXELSCALETAG);
                double[] tiepoint = Doubles(tiff, TiffTag.GEOTIFF_MODELTIEPOINTTAG);
                double[] matrix = Doubles(tiff, TiffTag.GEOTIFF_MODELTRANSFORMATIONTAG);
                FieldValue[] keyField = tiff.GetField(TiffTag.GEOTIFF_GEOKEYDIRECTORYTAG);
                ushort[] keys = keyField?[1].ToUShortArray() ?? new ushort[0];

                int modelType = GeoKey(keys, 1024);
                epsgGeog = GeoKey(keys, 2048);
                epsgPrj = GeoKey(keys, 3072);
                epsgVert = GeoKey(keys, 4096);
                epsgCode = modelType == ModelTypeProjected ? epsgPrj : epsgGeog;
                latLon = modelType == ModelTypeGeographic;

                var info = new StringBuilder();
                if (keys.Length > 0)
                    info.AppendLine($"Model type: {modelType}  EPSG geographic: {epsgGeog}  projected: {epsgPrj}  vertical: {epsgVert}");
                if (tiepoint != null)
                    info.AppendLine("Tie points: " + string.Join(", ", tiepoint));
                if (scale != null)
                    info.AppendLine("Pixel scale: " + string.Join(", ", scale));
                if (matrix != null)
                    info.AppendLine("Transformation: " + string.Join(", ", matrix));
                if (info.Length > 0)
                    geotiffInfo = info.ToString();

                if (epsgCode == 4326)
                    projParams = "+proj=longlat +datum=WGS84 +no_defs";
                else if (epsgCode > 32600 && epsgCode <= 32660 || epsgCode > 32700 && epsgCode <= 32760)
                    projParams = $"+proj=utm +zone={epsgCode % 100}{(epsgCode > 32700 ? " +south" : "")} +datum=WGS84 +units=m +no_defs";

                Func<double, double, double[]> toModel;
                if (matrix != null && matrix.Length >= 8)
                    toModel = (i, j) => new[] { matrix[0] * i + matrix[1] * j + matrix[3], matrix[4] * i + matrix[5] * j + matrix[7] };
                else if (tiepoint != null && tiepoint.Length >= 6 && scale != null && scale.Length >= 2)
                    toModel = (i, j) => new[] { tiepoint[3] + (i - tiepoint[0]) * scale[0], tiepoint[4] - (j - tiepoint[1]) * scale[1] };
                else
                    return false;

                gcps = new List<List<double>>();
                foreach (var corner in new[] { (0, 0), (width, 0), (0, height), (width, height) })
                {
                    double[] model = toModel(corner.Item1, corner.Item2);
                    gcps.Add(new List<double> { corner.Item1, corner.Item2, model[0], model[1] });
                }
                return true;
            }
        }

        /// <summary>
        /// Value of a GeoKey stored in the directory itself (location 0), else 0.
        /// </summary>
        private static int GeoKey(ushort[] keys, int id)
        {
            for (int k = 4; k + 3 < keys.Length; k += 4)
            {
                if (keys[k] == id && keys[k + 1] == 0)
                    return keys[k + 3];
            }
            return 0;
        }

        private static double[] Doubles(Tiff tiff, TiffTag tag)
        {
            return tiff.GetField(tag)?[1].ToDoubleArray();
        }

        private static void ExtendTags(Tiff tiff)
        {
            tiff.MergeFieldInfo(GeoTiffFields, GeoTiffFields.Length);
            ParentExtender?.Invoke(tiff);
        }
    }
}
