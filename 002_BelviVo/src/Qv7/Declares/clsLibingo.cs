/*
 * Serializable types that describe map calibration: a geographic extent, the per-map calibration
 * record and the calibration point struct. The record carries the map's datum, grid, control-point
 * list and polygon region. Its constructor sets the string fields to empty strings and creates an
 * unfilled extent, while c, polyregion, mapdatum and mapgrid stay null until assigned. Each
 * calibration point keeps separate validity flags for its pixel half and its geographic half.
 */
using System;
using System.Collections.Generic;

namespace Qv7.Declares
{
    #region CalibrationInfo
    [Serializable()]
    public class clsAreaGeo
    {
        //  lat-lon gps  extent area
        public double North, South, West, East;
        public clsAreaGeo()
        {
            // The extent starts inverted, with North at -1e19 and South at 1e19, so no real
            // latitude or longitude lies inside it until its bounds are set.
            North = -1e19; South = 1e19; West = 1e19; East = -1e19;
        }
    }
    [Serializable()]
    public class CalibrationInfo
    {
        public sMarkHeader header;
        public int map_idx;
        public string Name;
        public string mapno;
        public string fname;
        public string fpath;
        public string user;
        public string cdlabel;
        public double del;
        public float scale_map;
        public clsAreaGeo area;
        public float scale_area;
        public int epsg;
        public int map_w;
        public int map_h;
        public float deltax;
        public float deltay;
        public string proj_mode;
        public string projparams;

        // UTM
        public byte utm_zone;
        public string utm_letter;     // A..Z, z.B. zone+letter = 33N

        public GeoDatum mapdatum;
        public GeoGrid mapgrid;
        public List<CalibrationPoint> c;
        public List<System.Drawing.PointF> polyregion;
        public bool IsCalibrating = false;

        public CalibrationInfo()
        {
            Name = "";
            mapno = "";
            fname = "";
            fpath = "";
            user = "";
            cdlabel = "";
            area = new clsAreaGeo();
            proj_mode = "";
            projparams = "";
            utm_letter = "";
            CliFromFile = "";
        }

        public string CliFromFile;
        /// <summary>
        /// Records which kind of source the calibration was read from. It defaults to none.
        /// </summary>
        public enum cbY { none, CLI, TAB, QVF } public cbY CliFromFileType;

        /// <summary>
        /// moredata is skipped by binary serialization, so it is null after deserialization.
        /// </summary>
        [NonSerialized]
        public System.Object moredata;


    }
    #endregion
    #region CalibrationPoint
    [Serializable()]
    public struct CalibrationPoint
    {
        public bool latlon_valid, xy_valid;
        public float x, y;
        public double lat, lon;
        public CalibrationPoint(float _x, float _y, double _lat, double _lon)
        {
            xy_valid = true; latlon_valid = true;
            x = _x; y = _y;
            lat = _lat; lon = _lon;
        }
        /// <summary>
        /// Takes pixel coordinates from xy_point and offsets lat from lat_point and lon from
        /// lon_point. For example, lat 48.0 with dlat 0.5 gives 48.5. If either source lacks valid
        /// lat/lon, the point gets 0,0 and is marked geographically invalid.
        /// </summary>
        public CalibrationPoint(CalibrationPoint xy_point, CalibrationPoint lat_point, CalibrationPoint lon_point, double dlat, double dlon)
        {
            x = xy_point.x; y = xy_point.y;
            xy_valid = xy_point.xy_valid;
            if (lat_point.latlon_valid && lon_point.latlon_valid)
            {
                lat = lat_point.lat + dlat;
                lon = lon_point.lon + dlon;
                latlon_valid = true;
            }
            else
            {
                lat = 0.0;
                lon = 0.0;
                latlon_valid = false;
            }
        }
        public bool IsEmpty {
            // A point counts as empty when either half is invalid, not only when both are.
            get { return !(latlon_valid & xy_valid); }
        }
        public void CheckAfterQv4Import()
        {
            // Treats 0, -1 and -1.111111e+06 as unset pixel values. The point is reset only when
            // both axes are unset and lat and lon are exactly zero. Otherwise both flags become
            // true, even if only one half holds data.
            bool x_empty = x == 0f || x == -1f || x == -1.111111e+06f;
            bool y_empty = y == 0f || y == -1f || y == -1.111111e+06f;
            if (x_empty && y_empty && lat == 0.0 && lon == 0.0)
            {
                latlon_valid = false;
                xy_valid = false;
                x = 0f;
                y = 0f;
            }
            else
            {
                latlon_valid = true;
                xy_valid = true;
            }
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public string Gcp { get { return null; } }
    }
    #endregion
}
