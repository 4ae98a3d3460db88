// Replacement for Parameters of Proj4CSharp: the projections offered with their default
// parameters (Projdef), and a hint and the known values for each Proj4 parameter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Proj4CSharp
{
    public static class Parameters
    {
        /// <summary>
        /// Defaults of each projection that ProjNET projects; the first entry carries the datum
        /// parameters every projection shares.
        /// </summary>
        private static readonly string[] Defaults =
        {
            "+proj=longlat +ellps=WGS84 +datum=WGS84 +towgs84=0,0,0 +no_defs",
            "+proj=utm +zone=32 +ellps=WGS84 +datum=WGS84 +units=m +no_defs",
            "+proj=tmerc +lat_0=0 +lon_0=0 +k=1 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=merc +lon_0=0 +k=1 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=lcc +lat_1=30 +lat_2=60 +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=aea +lat_1=30 +lat_2=60 +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=sterea +lat_0=0 +lon_0=0 +k=1 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=laea +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=poly +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
            "+proj=cass +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs",
        };

        private static readonly Dictionary<string, string> Hints = new Dictionary<string, string>
        {
            ["proj"] = "Projection",
            ["zone"] = "UTM zone (1 to 60)",
            ["south"] = "UTM zone on the southern hemisphere",
            ["lat_0"] = "Latitude of origin (degrees)",
            ["lon_0"] = "Central meridian (degrees)",
            ["lat_1"] = "First standard parallel (degrees)",
            ["lat_2"] = "Second standard parallel (degrees)",
            ["lat_ts"] = "Latitude of true scale (degrees)",
            ["k"] = "Scale factor",
            ["k_0"] = "Scale factor",
            ["x_0"] = "False easting",
            ["y_0"] = "False northing",
            ["ellps"] = "Ellipsoid",
            ["a"] = "Semi-major axis (m)",
            ["b"] = "Semi-minor axis (m)",
            ["rf"] = "Reciprocal flattening",
            ["datum"] = "Datum",
            ["towgs84"] = "Shift to WGS84: dx,dy,dz[,rx,ry,rz,s]",
            ["nadgrids"] = "Datum shift grid files",
            ["units"] = "Units of the projected coordinates",
            ["to_meter"] = "Metres per unit",
            ["no_defs"] = "Do not use the defaults file",
        };

        /// <summary>
        /// Ellipsoids by Proj4 name: semi-major axis and reciprocal flattening.
        /// </summary>
        internal static readonly Dictionary<string, (double A, double Rf)> Ellipsoids = new Dictionary<string, (double, double)>(StringComparer.OrdinalIgnoreCase)
        {
            ["WGS84"] = (6378137.0, 298.257223563),
            ["GRS80"] = (6378137.0, 298.257222101),
            ["intl"] = (6378388.0, 297.0),
            ["bessel"] = (6377397.155, 299.1528128),
            ["clrk66"] = (6378206.4, 294.9786982),
            ["clrk80"] = (6378249.145, 293.465),
            ["airy"] = (6377563.396, 299.3249646),
            ["krass"] = (6378245.0, 298.3),
        };

        /// <summary>
        /// Datums by Proj4 name: ellipsoid and shift to WGS84, as Proj4's datum table has them.
        /// </summary>
        internal static readonly Dictionary<string, (string Ellps, string ToWgs84)> Datums = new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            ["WGS84"] = ("WGS84", "0,0,0"),
            ["NAD83"] = ("GRS80", "0,0,0"),
            ["NAD27"] = ("clrk66", null),
            ["potsdam"] = ("bessel", "598.1,73.7,418.2,0.202,0.045,-2.455,6.7"),
            ["hermannskogel"] = ("bessel", "577.326,90.129,463.919,5.137,1.474,5.297,2.4232"),
            ["OSGB36"] = ("airy", "446.448,-125.157,542.060,0.1502,0.2470,0.8421,-20.4894"),
        };

        private static readonly Dictionary<string, List<string>> Values = new Dictionary<string, List<string>>
        {
            ["ellps"] = Ellipsoids.Keys.ToList(),
            ["datum"] = Datums.Keys.ToList(),
            ["towgs84"] = Datums.Values.Where(d => d.ToWgs84 != null).Select(d => d.ToWgs84).Distinct().ToList(),
            ["nadgrids"] = new List<string> { "@null" },
            ["units"] = new List<string> { "m", "ft", "us-ft" },
        };

        public static IEnumerable<Projdef> AllProjectionsDatum => Defaults.Select(d => new Projdef(Proj4CSharp.SplitParametersValues(d)["proj"]));

        public static string ParameterHint(string key)
        {
            return Hints.TryGetValue(key, out string hint) ? hint : "";
        }

        public static List<string> ParameterValuesList(string key)
        {
            return Values.TryGetValue(key, out List<string> values) ? new List<string>(values) : new List<string>();
        }

        /// <summary>
        /// A projection name with its default Proj4 parameters.
        /// </summary>
        public class Projdef
        {
            public Projdef(string proj)
            {
                Proj = proj;
                ProjParams = Defaults.FirstOrDefault(d => Proj4CSharp.SplitParametersValues(d)["proj"] == proj) ?? "+proj=" + proj;
            }

            public string Proj { get; }

            public string ProjParams { get; }
        }
    }
}
