using System.Globalization;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// A map grid: a projection (Proj4 name) with its parameters on a datum.
    /// </summary>
    public class GeoGrid
    {
        public GeoGrid()
        {
        }

        /// <summary>
        /// A grid of the projection (Proj4 name, e.g. "tmerc") on the named datum.
        /// </summary>
        public GeoGrid(string proj, string datum)
        {
            Name = proj;
            Proj = proj;
            Datum = new GeoDatum(datum);
        }

        public string Name { get; set; }

        public string Prefix { get; set; }

        /// <summary>
        /// Proj4 projection name.
        /// </summary>
        public string Proj { get; set; }

        public GeoDatum Datum { get; set; }

        public double K { get; set; } = 1;

        public double Lon_0 { get; set; }

        public double Lat_0 { get; set; }

        public double Lat_1 { get; set; }

        public double Lat_2 { get; set; }

        public double X0 { get; set; }

        public double Y0 { get; set; }

        static string N(double v)
        {
            return v.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Proj4 parameters of the grid.
        /// </summary>
        public string ProjParams
        {
            get
            {
                string p = "+proj=" + (string.IsNullOrEmpty(Proj) ? "longlat" : Proj);
                if (p != "+proj=longlat")
                {
                    p += " +lat_0=" + N(Lat_0) + " +lon_0=" + N(Lon_0) + " +k=" + N(K) + " +x_0=" + N(X0) + " +y_0=" + N(Y0);
                    if (Lat_1 != 0 || Lat_2 != 0)
                        p += " +lat_1=" + N(Lat_1) + " +lat_2=" + N(Lat_2);
                }
                return p + (Datum ?? new GeoDatum()).ToProjParams() + " +units=m +no_defs";
            }
        }
    }
}
