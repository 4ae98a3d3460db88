using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanraVia.Geo;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// A projection given by Proj4 parameters ("+proj=utm +zone=33 ..." or "EPSG:nnnn" of the
    /// common codes), projecting WGS84 latitude/longitude to x/y in metres and back. The web
    /// mercator (a sphere of the WGS84 radius) is projected by its closed formulas.
    /// </summary>
    public class Proj4 : IMapProjection
    {
        readonly MathTransform _toXY;
        readonly MathTransform _toLatLon;
        readonly bool _sphericalMercator;

        const double WebMercatorRadius = 6378137.0;

        /// <exception cref="ArgumentException">the parameters make no projection</exception>
        public Proj4(string parameters)
        {
            Parameters = FromEpsg(parameters?.Trim() ?? "");
            var values = Proj4CSharp.Proj4CSharp.SplitParametersValues(Parameters);
            if (values.TryGetValue("proj", out string proj) && proj == "merc"
                && values.TryGetValue("a", out string a) && values.TryGetValue("b", out string b) && a == b
                && double.Parse(a, CultureInfo.InvariantCulture) == WebMercatorRadius)
            {
                _sphericalMercator = true;
            }
            else
            {
                var projection = Proj4CSharp.Proj4CSharp.ProjectionFactory(Parameters);
                if (projection == null)
                    throw new ArgumentException(Proj4CSharp.Proj4CSharp.ProjectionFactoryError ?? "No projection: " + Parameters);
                var factory = new CoordinateTransformationFactory();
                _toXY = factory.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, projection.CoordinateSystem).MathTransform;
                _toLatLon = factory.CreateFromCoordinateSystems(projection.CoordinateSystem, GeographicCoordinateSystem.WGS84).MathTransform;
            }
            Id = Parameters;
        }

        /// <summary>
        /// The projection of a calibrated map; flags 0 takes it as calibrated.
        /// </summary>
        public Proj4(CalibrationInfo calibration, int flags)
            : this(calibration.ToProjParams())
        {
        }

        /// <summary>
        /// The Proj4 parameters (EPSG codes written out).
        /// </summary>
        public string Parameters { get; }

        public string Id { get; set; }

        public LocationArea ValidGeoArea { get; set; } = LocationArea.World;

        static readonly Dictionary<int, string> _epsg = new Dictionary<int, string>
        {
            [4326] = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs",
            [3857] = SegmentExtensions.PROJ_WEBMERCATOR,
            [900913] = SegmentExtensions.PROJ_WEBMERCATOR,
            [31466] = "+proj=tmerc +lat_0=0 +lon_0=6 +k=1 +x_0=2500000 +y_0=0 +ellps=bessel +datum=potsdam +units=m +no_defs",
            [31467] = "+proj=tmerc +lat_0=0 +lon_0=9 +k=1 +x_0=3500000 +y_0=0 +ellps=bessel +datum=potsdam +units=m +no_defs",
            [31468] = "+proj=tmerc +lat_0=0 +lon_0=12 +k=1 +x_0=4500000 +y_0=0 +ellps=bessel +datum=potsdam +units=m +no_defs",
            [31469] = "+proj=tmerc +lat_0=0 +lon_0=15 +k=1 +x_0=5500000 +y_0=0 +ellps=bessel +datum=potsdam +units=m +no_defs",
        };

        /// <summary>
        /// "EPSG:nnnn" of WGS84, web mercator, UTM (WGS84 and ETRS89) and German Gauss-Krüger as
        /// Proj4 parameters; other text is returned as it is.
        /// </summary>
        static string FromEpsg(string parameters)
        {
            if (!parameters.StartsWith("EPSG:", StringComparison.OrdinalIgnoreCase)
                || !int.TryParse(parameters.Substring(5), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code))
                return parameters;
            if (_epsg.TryGetValue(code, out string known))
                return known;
            if (code > 32600 && code <= 32660)
                return "+proj=utm +zone=" + (code - 32600) + " +ellps=WGS84 +datum=WGS84 +units=m +no_defs";
            if (code > 32700 && code <= 32760)
                return "+proj=utm +zone=" + (code - 32700) + " +south +ellps=WGS84 +datum=WGS84 +units=m +no_defs";
            if (code >= 25828 && code <= 25838)
                return "+proj=utm +zone=" + (code - 25800) + " +ellps=GRS80 +towgs84=0,0,0 +units=m +no_defs";
            throw new ArgumentException("EPSG code not supported: " + code);
        }

        public void LatLon2XY(double latitude, double longitude, out double x, out double y)
        {
            if (_sphericalMercator)
            {
                x = WebMercatorRadius * longitude * Math.PI / 180;
                y = WebMercatorRadius * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360));
                return;
            }
            var r = _toXY.Transform(longitude, latitude);
            x = r.x;
            y = r.y;
        }

        public Coordinate XY2LatLon(double x, double y)
        {
            if (_sphericalMercator)
                return new Coordinate((2 * Math.Atan(Math.Exp(y / WebMercatorRadius)) - Math.PI / 2) * 180 / Math.PI, x / WebMercatorRadius * 180 / Math.PI);
            var r = _toLatLon.Transform(x, y);
            return new Coordinate(r.y, r.x);
        }

        /// <summary>
        /// The projected bounding box (x west to east, y south to north) of a degree area, from
        /// its corners and edge middles.
        /// </summary>
        public LocationArea ProjectedArea(LocationArea area)
        {
            return ProjectionExtensions.ProjectedArea(this, area);
        }

        /// <summary>
        /// True for a projection with the same parameters.
        /// </summary>
        public bool IsSame(IMapProjection other)
        {
            return other is Proj4 p && p.Parameters == Parameters;
        }

        public override string ToString()
        {
            return Parameters;
        }
    }
}
