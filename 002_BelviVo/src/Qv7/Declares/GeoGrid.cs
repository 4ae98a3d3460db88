/*
 * Describes a serializable map grid. ToQvxGeoGrid builds the projection library's GeoGrid from the
 * projection parameters and converts the nested datum through GeoDatum.ToQvxGeoDatum.
 */
using System;
using Wj;

namespace Qv7.Declares
{
    [Serializable()]
    public class GeoGrid
    {
        public string name;
		public string prefix;			// !! in QvWin rahmen "datasets per country"
        public string proj;
        public string info;
        public GeoDatum datum;
        public double k, lon_0, lat_0, lat_1, lat_2, x0, y0;
        public int epsg_no;

        /// <summary>
        /// info and epsg_no are not copied into the result.
        /// </summary>
        public LanraVia.Maps.Projection.GeoGrid ToQvxGeoGrid()
        {
            LanraVia.Maps.Projection.GeoGrid qvx_grid = new LanraVia.Maps.Projection.GeoGrid();
            qvx_grid.Name = name;
            qvx_grid.Prefix = prefix;
            qvx_grid.Proj = proj;
            // datum must be assigned before conversion, since a null datum throws
            // NullReferenceException here.
            qvx_grid.Datum = datum.ToQvxGeoDatum();
            qvx_grid.K = k;
            qvx_grid.Lon_0 = lon_0;
            qvx_grid.Lat_0 = lat_0;
            qvx_grid.Lat_1 = lat_1;
            qvx_grid.Lat_2 = lat_2;
            qvx_grid.X0 = x0;
            qvx_grid.Y0 = y0;
            return qvx_grid;
        }
    }
}
