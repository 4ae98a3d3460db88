using System.IO;
using System.Text.RegularExpressions;
using LanraVia.Maps.Projection;

namespace LanraVia.Db
{
    public static class PrjReader
    {
        /// <summary>
        /// Takes the projection of the map from the .prj file beside it (well-known text): its
        /// EPSG number (the last authority, that of the whole system); none for a system of
        /// degrees. Nothing changes without such a file or number.
        /// </summary>
        public static void ApplyProjFromPrjFile(MapItem a_map)
        {
            string file = Path.ChangeExtension(a_map.Url, ".prj");
            if (!File.Exists(file))
                return;
            string wkt = File.ReadAllText(file).Trim();
            var cal = a_map.Calibration ?? new CalibrationInfo();
            var authorities = Regex.Matches(wkt, @"AUTHORITY\[\s*""EPSG""\s*,\s*""?(\d+)""?\s*\]", RegexOptions.IgnoreCase);
            if (wkt.StartsWith("GEOGCS", System.StringComparison.OrdinalIgnoreCase))
                cal.ProjParams = "";
            else if (authorities.Count > 0)
                cal.ProjParams = "EPSG:" + authorities[authorities.Count - 1].Groups[1].Value;
            else
                return;
            cal.CalPointsAreLatLon = string.IsNullOrEmpty(cal.ProjParams);
            a_map.Calibration = cal;
        }
    }
}
