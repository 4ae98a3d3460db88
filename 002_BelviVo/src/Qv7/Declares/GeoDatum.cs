/*
 * Holds a serializable geodetic datum record and turns it into the projection library's GeoDatum
 * by copying the ellipsoid and transformation values one field at a time.
 */
using System;
using Wj;

namespace Qv7.Declares
{
    [Serializable()]
    public class GeoDatum
    {
        public int idx;
        public short mifno;
        public string name;
        public double er;
        public double b;
        public double rf, f2;
        public double dx, dy, dz, rx, ry, rz, m;
        public string info;
        public string proj_params;

        /// <summary>
        /// Builds a fresh library object on each call. idx, mifno and proj_params are not carried
        /// over to it.
        /// </summary>
        public LanraVia.Maps.Projection.GeoDatum ToQvxGeoDatum()
        {
            LanraVia.Maps.Projection.GeoDatum qvx_datum = new LanraVia.Maps.Projection.GeoDatum();
            qvx_datum.Name = name;
            qvx_datum.Er = er;
            qvx_datum.B = b;
            qvx_datum.Rf = rf;
            qvx_datum.F2 = f2;
            qvx_datum.Dx = dx;
            qvx_datum.Dy = dy;
            qvx_datum.Dz = dz;
            qvx_datum.Rx = rx;
            qvx_datum.Ry = ry;
            qvx_datum.Rz = rz;
            qvx_datum.M = m;
            qvx_datum.Info = info;
            return qvx_datum;
        }
    }
}
