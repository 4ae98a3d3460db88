// Replacement for the class Proj4CSharp of the Proj4CSharp library: splits Proj4 parameter strings
// and makes projections from them, handing on to the served ProjNET, which projects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Proj4CSharp
{
    public static class Proj4CSharp
    {
        /// <summary>
        /// ProjNET's projection class for each Proj4 projection it projects ("utm" is a
        /// transverse Mercator with zone defaults, "merc" takes the two-parallel form with lat_ts).
        /// </summary>
        private static readonly Dictionary<string, string> ProjNetNames = new Dictionary<string, string>
        {
            ["utm"] = "transverse_mercator",
            ["tmerc"] = "transverse_mercator",
            ["merc"] = "mercator_1sp",
            ["lcc"] = "lambert_conformal_conic_2sp",
            ["aea"] = "albers_conic_equal_area",
            ["sterea"] = "oblique_stereographic",
            ["laea"] = "lambert_azimuthal_equal_area",
            ["poly"] = "polyconic",
            ["cass"] = "cassini_soldner",
        };

        private static readonly Dictionary<string, string> ProjNetParameters = new Dictionary<string, string>
        {
            ["lat_0"] = "latitude_of_origin",
            ["lon_0"] = "central_meridian",
            ["k"] = "scale_factor",
            ["k_0"] = "scale_factor",
            ["x_0"] = "false_easting",
            ["y_0"] = "false_northing",
            ["lat_1"] = "standard_parallel_1",
            ["lat_ts"] = "standard_parallel_1",
            ["lat_2"] = "standard_parallel_2",
        };

        /// <summary>
        /// Message of the last ProjectionFactory call that made no projection.
        /// </summary>
        public static string ProjectionFactoryError { get; private set; }

        /// <summary>
        /// "+proj=utm +zone=32 +no_defs" gives proj=utm, zone=32, no_defs="" in their order.
        /// </summary>
        public static Dictionary<string, string> SplitParametersValues(string parameters)
        {
            var result = new Dictionary<string, string>();
            foreach (string part in (parameters ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string parameter = part.TrimStart('+');
                int i = parameter.IndexOf('=');
                if (parameter.Length > 0)
                    result[i < 0 ? parameter : parameter.Substring(0, i)] = i < 0 ? "" : parameter.Substring(i + 1);
            }
            return result;
        }

        /// <summary>
        /// Null when the parameters make no projection that ProjNET can project with; the reason
        /// is then in ProjectionFactoryError.
        /// </summary>
        public static IProjection ProjectionFactory(string parameters)
        {
            try
            {
                var values = SplitParametersValues(parameters).ToDictionary(p => p.Key.ToLowerInvariant(), p => p.Value);
                if (values.TryGetValue("proj", out string proj))
                    values["proj"] = proj.ToLowerInvariant();
                Canonical(values, "ellps", Parameters.Ellipsoids.Keys);
                Canonical(values, "datum", Parameters.Datums.Keys);
                var coordinateSystem = CreateCoordinateSystem(values);
                string init = string.Join(" ", values.Select(p => "+" + p.Key + (p.Value.Length > 0 ? "=" + p.Value : "")));
                return new Projection(init, coordinateSystem);
            }
            catch (Exception ex)
            {
                ProjectionFactoryError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The name is a Proj4 projection name ("UTM", "longlat") or a whole parameter string.
        /// </summary>
        public static IProjection ProjectionFactoryFromName(string name)
        {
            return ProjectionFactory(name.Contains('=') ? name : "+proj=" + name);
        }

        private static CoordinateSystem CreateCoordinateSystem(Dictionary<string, string> values)
        {
            var factory = new CoordinateSystemFactory();
            if (!values.TryGetValue("proj", out string proj))
                throw new ArgumentException("No +proj parameter.");

            values.TryGetValue("datum", out string datumName);
            (string Ellps, string ToWgs84) datum = default;
            if (datumName != null && !Parameters.Datums.TryGetValue(datumName, out datum))
                throw new NotSupportedException("Datum not supported: " + datumName);
            string ellpsName = values.TryGetValue("ellps", out string e) ? e : datum.Ellps ?? "WGS84";
            Ellipsoid ellipsoid;
            if (values.ContainsKey("a"))
                ellipsoid = values.ContainsKey("rf")
                    ? factory.CreateFlattenedSphere("a", Number(values, "a"), Number(values, "rf"), LinearUnit.Metre)
                    : factory.CreateEllipsoid("a", Number(values, "a"), values.ContainsKey("b") ? Number(values, "b") : Number(values, "a"), LinearUnit.Metre);
            else if (Parameters.Ellipsoids.TryGetValue(ellpsName, out var ellps))
                ellipsoid = factory.CreateFlattenedSphere(ellpsName, ellps.A, ellps.Rf, LinearUnit.Metre);
            else
                throw new NotSupportedException("Ellipsoid not supported: " + ellpsName);

            string shift = values.TryGetValue("towgs84", out string t) ? t : datum.ToWgs84 ?? "0,0,0";
            double[] s = shift.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Concat(new double[7]).Take(7).ToArray();
            var horizontalDatum = factory.CreateHorizontalDatum(datumName ?? ellpsName, DatumType.HD_Geocentric, ellipsoid, new Wgs84ConversionInfo(s[0], s[1], s[2], s[3], s[4], s[5], s[6]));
            var geographic = factory.CreateGeographicCoordinateSystem("longlat", AngularUnit.Degrees, horizontalDatum, PrimeMeridian.Greenwich,
                new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));

            CoordinateSystem result = geographic;
            if (proj != "longlat" && proj != "latlong")
            {
                if (!ProjNetNames.TryGetValue(proj, out string projNetName))
                    throw new NotSupportedException("Projection not supported: " + proj);
                var parameters = new Dictionary<string, double>
                {
                    ["latitude_of_origin"] = 0, ["central_meridian"] = 0, ["scale_factor"] = 1, ["false_easting"] = 0, ["false_northing"] = 0,
                };
                foreach (var p in values.Where(p => ProjNetParameters.ContainsKey(p.Key)))
                    parameters[ProjNetParameters[p.Key]] = Number(values, p.Key);
                if (proj == "utm")
                {
                    parameters["central_meridian"] = Number(values, "zone") * 6 - 183;
                    parameters["scale_factor"] = 0.9996;
                    parameters["false_easting"] = 500000;
                    parameters["false_northing"] = values.ContainsKey("south") ? 10000000 : 0;
                }
                if (proj == "merc" && values.ContainsKey("lat_ts"))
                    projNetName = "mercator_2sp";

                LinearUnit unit = LinearUnit.Metre;
                if (values.TryGetValue("units", out string units))
                    unit = units == "m" ? LinearUnit.Metre : units == "ft" ? LinearUnit.Foot : units == "us-ft" ? LinearUnit.USSurveyFoot
                        : throw new NotSupportedException("Units not supported: " + units);
                var projection = factory.CreateProjection(proj, projNetName, parameters.Select(p => new ProjectionParameter(p.Key, p.Value)).ToList());
                result = factory.CreateProjectedCoordinateSystem(proj, geographic, projection, unit,
                    new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
            }

            // ProjNET checks the projection and its parameters when it makes a transformation.
            new CoordinateTransformationFactory().CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, result);
            return result;
        }

        private static void Canonical(Dictionary<string, string> values, string key, IEnumerable<string> names)
        {
            if (values.TryGetValue(key, out string name))
                values[key] = names.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) ?? name;
        }

        private static double Number(Dictionary<string, string> values, string key)
        {
            return double.Parse(values[key], CultureInfo.InvariantCulture);
        }
    }
}
