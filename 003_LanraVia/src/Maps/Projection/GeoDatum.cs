using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// A geodetic datum: its ellipsoid (equatorial radius Er, reciprocal flattening Rf) and the
    /// seven parameters of the shift to WGS84 (metres, arc seconds, ppm).
    /// </summary>
    public class GeoDatum
    {
        public GeoDatum()
        {
            Er = 6378137.0;
            Rf = 298.257223563;
        }

        /// <summary>
        /// A datum by its common name (WGS 84, Potsdam, Hermannskogel, European 1950, ...);
        /// an unknown name keeps the WGS84 values.
        /// </summary>
        public GeoDatum(string name)
            : this()
        {
            Name = name;
            string key = (name ?? "").ToUpperInvariant();
            foreach (var known in _known)
            {
                if (key.Contains(known.Key))
                {
                    var v = known.Value;
                    Er = v[0];
                    Rf = v[1];
                    Dx = v[2];
                    Dy = v[3];
                    Dz = v[4];
                    Rx = v[5];
                    Ry = v[6];
                    Rz = v[7];
                    M = v[8];
                    break;
                }
            }
            B = Er * (1 - 1 / Rf);
        }

        static readonly Dictionary<string, double[]> _known = new Dictionary<string, double[]>
        {
            ["POTSDAM"] = new[] { 6377397.155, 299.1528128, 598.1, 73.7, 418.2, 0.202, 0.045, -2.455, 6.7 },
            ["DHDN"] = new[] { 6377397.155, 299.1528128, 598.1, 73.7, 418.2, 0.202, 0.045, -2.455, 6.7 },
            ["HERMANNSKOGEL"] = new[] { 6377397.155, 299.1528128, 577.326, 90.129, 463.919, 5.137, 1.474, 5.297, 2.4232 },
            ["MGI"] = new[] { 6377397.155, 299.1528128, 577.326, 90.129, 463.919, 5.137, 1.474, 5.297, 2.4232 },
            ["EUROPEAN 1950"] = new[] { 6378388.0, 297.0, -87, -98, -121, 0, 0, 0, 0 },
            ["ED50"] = new[] { 6378388.0, 297.0, -87, -98, -121, 0, 0, 0, 0 },
            ["CH-1903"] = new[] { 6377397.155, 299.1528128, 674.374, 15.056, 405.346, 0, 0, 0, 0 },
            ["OSGB"] = new[] { 6377563.396, 299.3249646, 446.448, -125.157, 542.06, 0.15, 0.247, 0.842, -20.489 },
            ["WGS"] = new[] { 6378137.0, 298.257223563, 0, 0, 0, 0, 0, 0, 0 },
        };

        public string Name { get; set; }

        /// <summary>
        /// Equatorial radius (m).
        /// </summary>
        public double Er { get; set; }

        /// <summary>
        /// Polar radius (m).
        /// </summary>
        public double B { get; set; }

        /// <summary>
        /// Reciprocal flattening.
        /// </summary>
        public double Rf { get; set; }

        public double F2 { get; set; }

        public double Dx { get; set; }

        public double Dy { get; set; }

        public double Dz { get; set; }

        public double Rx { get; set; }

        public double Ry { get; set; }

        public double Rz { get; set; }

        /// <summary>
        /// Scale difference (ppm).
        /// </summary>
        public double M { get; set; }

        public string Info { get; set; }

        static string N(double v)
        {
            return v.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// " +a=... +rf=... +towgs84=..." for a Proj4 parameter string.
        /// </summary>
        public string ToProjParams()
        {
            return " +a=" + N(Er) + " +rf=" + N(Rf) + " +towgs84=" + string.Join(",", new[] { N(Dx), N(Dy), N(Dz), N(Rx), N(Ry), N(Rz), N(M) });
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
