using System.Globalization;
using System.IO;
using System.Linq;
using LanraVia.Maps.Projection;

namespace LanraVia.Db
{
    /// <summary>
    /// A world file: six lines A, D, B, E, C, F that place the pixels of an image,
    /// x = A * column + B * row + C and y = D * column + E * row + F (the centre of the pixel).
    /// </summary>
    public class Worldfile
    {
        public double A { get; set; } = 1;
        public double D { get; set; }
        public double B { get; set; }
        public double E { get; set; } = -1;
        public double C { get; set; }
        public double F { get; set; }

        public Worldfile()
        {
        }

        /// <summary>
        /// Pixels of size 1, the upper left one at x, y.
        /// </summary>
        public Worldfile(double a_x, double a_y)
        {
            C = a_x;
            F = a_y;
        }

        public string GetContentToWrite()
        {
            return string.Join("\r\n", new[] { A, D, B, E, C, F }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "\r\n";
        }

        /// <summary>
        /// The world file of an image: its extension made of the first and last letter of the
        /// image's and a "w" (".png" gives ".pgw"); ".wld" for a shorter one.
        /// </summary>
        public static string ComputeFilename(string a_image)
        {
            string ext = Path.GetExtension(a_image);
            return Path.ChangeExtension(a_image, ext.Length >= 3 ? "." + ext[1] + ext[ext.Length - 1] + "w" : ".wld");
        }

        /// <summary>
        /// The world file of the text; null when it has no six numbers.
        /// </summary>
        public static Worldfile Parse(string a_text)
        {
            var values = a_text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(l => double.TryParse(l.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? (double?)v : null)
                .ToList();
            if (values.Count < 6 || values.Take(6).Any(v => v == null))
                return null;
            return new Worldfile { A = values[0].Value, D = values[1].Value, B = values[2].Value, E = values[3].Value, C = values[4].Value, F = values[5].Value };
        }

        /// <summary>
        /// Calibrates the map by its world file (the one given, or the one beside the map): the
        /// four corners of the image become its calibration points, in the map's projection or in
        /// degrees when it has none. Nothing changes without a readable world file.
        /// </summary>
        public static void ApplyCalPointsFromWorldfile(MapItem a_map, string a_file = null)
        {
            string file = a_file ?? new[] { ComputeFilename(a_map.Url), Path.ChangeExtension(a_map.Url, ".wld") }.FirstOrDefault(File.Exists);
            if (file == null || !File.Exists(file))
                return;
            var world = Parse(File.ReadAllText(file));
            if (world == null)
                return;
            var cal = a_map.Calibration ?? new CalibrationInfo();
            int width = cal.PixelWidth > 0 ? cal.PixelWidth : 1000;
            int height = cal.PixelHeight > 0 ? cal.PixelHeight : 1000;
            cal.CalibrationPoints = new[] { (0, 0), (width, 0), (0, height), (width, height) }
                .Select(p => new CalibrationInfo.CalibrationPoint
                {
                    MapPoint = new CalibrationInfo.Point { X = p.Item1, Y = p.Item2 },
                    GeoPoint = new CalibrationInfo.Point
                    {
                        X = world.A * (p.Item1 - 0.5) + world.B * (p.Item2 - 0.5) + world.C,
                        Y = world.D * (p.Item1 - 0.5) + world.E * (p.Item2 - 0.5) + world.F
                    }
                }).ToList();
            cal.CalMode = CalMode.GCP;
            cal.CalPointsAreLatLon = string.IsNullOrEmpty(cal.ProjParams);
            a_map.Calibration = cal;
        }
    }
}
