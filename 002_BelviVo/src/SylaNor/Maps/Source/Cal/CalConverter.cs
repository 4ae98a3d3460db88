/*
 * Turns a map file's calibration sidecar into a MapItem, trying a serialized binary .cal file
 * first, then a key/value .cal.txt text file, and finally an uncalibrated item. Each reader
 * returns null on any failure, which lets Convert move on to the next one. Both readers find their
 * sidecar through MatchFilename. They fill a CalibrationInfo with ground control points, datum,
 * calibration mode and projection parameters, then copy name, info, scale and area bounds. For
 * some projections the text reader reshapes its 3x3 point grid with UseCornerPoints or
 * AlignGridPoints, which edit the calibration's list in place using a separate copy of the
 * original points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Qv7.Declares;
using BelviVo;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using CalibrationFile = Qv7.Declares.CalibrationInfo;
using CalibrationInfo = LanraVia.Maps.Projection.CalibrationInfo;
using CalMode = LanraVia.Maps.Projection.CalMode;
using GeoDatum = LanraVia.Maps.Projection.GeoDatum;
using GeoGrid = LanraVia.Maps.Projection.GeoGrid;

namespace SylaNor.Maps.Source.Cal
{
    public class CalConverter
    {
        /// <summary>
        /// Numeric type codes taken from the middle field of each cal.txt line; any code not listed
        /// here yields a null value.
        /// </summary>
        private enum CalValueType
        {
            Boolean = 1,
            Byte = 2,
            Long = 4,
            Double = 6,
            Single = 7,
            String = 10,
            Text = 12
        }

        /// <summary>
        /// Url is set to the given file name whichever reader produced the item, including the
        /// uncalibrated fallback.
        /// </summary>
        public static MapItem Convert(string fileName)
        {
            MapItem mapItem;

            // Short-circuit evaluation means the text reader runs only when the binary reader
            // returned null.
            if ((mapItem = CalToMapItem(fileName)) == null && (mapItem = SimplestCalToMapItem(fileName)) == null)
                mapItem = MapItem.NewMapNotCalibrated(fileName);

            mapItem.Url = fileName;
            return mapItem;
        }

        /// <summary>
        /// Appends the pattern to the full file name, so "dir/chart.map" with "cal" gives
        /// "dir/chart.map.cal". Only when the extension is "map" (any case) and that exact file is
        /// missing does it return the first "*.cal"-style match in the same top-level directory,
        /// which may belong to another map. It returns null when there is no match, and
        /// File.Exists(null) is false, so callers then return null.
        /// </summary>
        private static string MatchFilename(string fileName, string pattern)
        {
            string directory     = Path.GetDirectoryName(fileName);
            string filenameBase  = Path.GetFileNameWithoutExtension(fileName);
            string extension     = Path.GetExtension(fileName).Replace(".", "");

            string match         = Path.Combine(directory, filenameBase) + "." + extension + "." + pattern;
            if (extension.ToLower() == "map" && !File.Exists(match))
                return Directory.GetFiles(directory,
                                          "*." + pattern,
                                          SearchOption.TopDirectoryOnly).FirstOrDefault();
            else return match;
        }

        private static MapItem CalToMapItem(string fileName)
        {
            try
            {
                string calFileName = MatchFilename(fileName, "cal");
                if (!File.Exists(calFileName))
                    return null;

                using (var readerStream = File.OpenRead(calFileName))
                {
                    // The Binder resolves the type names recorded in the stream while
                    // deserializing. If the root object is not a CalibrationFile, the cast below
                    // throws and the catch turns that into null.
                    var deserializer = new BinaryFormatter
                    {
                        Binder = new LegacyMapConfigBinder()
                    };

                    var calibdata = (CalibrationFile) deserializer.Deserialize(readerStream);

                    var calibration = new CalibrationInfo();
                    foreach (var gcp in calibdata.c)
                    {
                        // Skip points without values
                        if (gcp.IsEmpty)
                            continue;

                        calibration.CalibrationPoints.Add(new CalibrationInfo.CalibrationPoint
                        {
                            GeoPoint = new CalibrationInfo.Point {X = gcp.lon, Y = gcp.lat},
                            MapPoint = new CalibrationInfo.Point {X = gcp.x, Y = gcp.y}
                        });
                    }

                    // If the mode name matches no case below, CalMode, ProjParams and
                    // CalPointsAreLatLon stay as a new CalibrationInfo has them.
                    calibration.Datum7 = calibdata.mapdatum.ToQvxGeoDatum();
                    switch (calibdata.proj_mode)
                    {
                        case "Geographic":
                            calibration.CalMode = CalMode.Projected;
                            calibration.ProjParams = calibdata.projparams;
                            calibration.CalPointsAreLatLon = true;
                            break;
                        case "Raw":
                            calibration.CalMode = CalMode.GCP;
                            calibration.CalPointsAreLatLon = true;
                            break;
                        case "Nautical":
                            // A positive EPSG number takes the projection source from the
                            // projections database; if that source is empty, ProjParams stays
                            // unset rather than falling back to the grid.
                            if (calibdata.mapgrid.epsg_no > 0)
                            {
                                var proj = new ProjParamsEx(null, QvxApp.DatabaseFactory.ProjectionsDb).FindEpsg(calibdata.mapgrid.epsg_no);
                                if (!string.IsNullOrEmpty(proj.Source))
                                {
                                    calibration.ProjParams = proj.Source;
                                }
                            }
                            else
                            {
                                calibration.ProjParams = calibdata
                                    .mapgrid.ToQvxGeoGrid().ProjParams;
                            }

                            calibration.CalMode = CalMode.Projected;
                            calibration.CalPointsAreLatLon = false;
                            break;
                        case "LambertConformalConic":
                            calibration.CalMode = CalMode.Projected;
                            calibration.ProjParams = calibdata.projparams;
                            calibration.CalPointsAreLatLon = false;
                            break;
                    }

                    var mapItem = new MapItem
                    {
                        Name = calibdata.Name,
                        Info = calibdata.header.info,
                        Calibration = calibration,
                        Scale = (int) calibdata.scale_map,
                        AreaNorth = calibdata.area.North,
                        AreaWest = calibdata.area.West,
                        AreaSouth = calibdata.area.South,
                        AreaEast = calibdata.area.East
                    };
                    return mapItem;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable file or a stream of another shape, returns
                // null so Convert tries the text format next.
                return null;
            }
        }

        /// <summary>
        /// Converts data from the old simple calibration files
        /// </summary>
        private static MapItem SimplestCalToMapItem(string fileName)
        {
            try
            {
                var x = MatchFilename(fileName, "cal.txt");
                if (!File.Exists(x))
                    return null;

                var kv = new Dictionary<string, object>();
                var lines = File.ReadAllLines(x, Encoding.UTF7);
                foreach (var line in lines)
                {
                    // A limit of three keeps any further '=' inside the value, so "A=10=x=y" gives
                    // key "A", type "10" and value "x=y". Lines with fewer parts are skipped.
                    var parms = line.Split(new[] {'='}, 3);
                    if (parms.Length != 3)
                        continue;

                    for (int i = 0; i < parms.Length; i++)
                        parms[i] = parms[i].Trim();

                    // A key with an empty value is stored as null. The later (double) casts throw
                    // on null, so such a calibration point or bound makes the whole file fail.
                    if (string.IsNullOrEmpty(parms[2]))
                    {
                        kv.Add(parms[0], null);
                        continue;
                    }

                    object val;

                    // int.Parse throws on a non-numeric type field, which rejects the entire file
                    // through the catch.
                    switch ((CalValueType) int.Parse(parms[1]))
                    {
                        case CalValueType.Boolean:
                            val = parms[2] != "Y";
                            break;
                        case CalValueType.Byte:
                            val = System.Convert.ToByte(parms[2]);
                            break;
                        case CalValueType.Long:
                            val = System.Convert.ToInt64(parms[2]);
                            break;
                        case CalValueType.Double:
                        case CalValueType.Single:
                            // Both floating codes go through the same parser and are stored as
                            // double. Only these two codes match the (double) casts used further
                            // down; a Long value is boxed as long and fails those casts.
                            val = LanraVia.Geo.Units.StringToDouble(parms[2]);
                            break;
                        case CalValueType.String:
                            val = parms[2];
                            break;
                        case CalValueType.Text:
                            // Literal backslash-n sequences in the file become real line breaks.
                            val = parms[2].Replace("\\n", Environment.NewLine);
                            break;
                        default:
                            val = null;
                            break;
                    }

                    // Dictionary.Add throws on a repeated key, so a duplicate line rejects the
                    // file.
                    kv.Add(parms[0], val);
                }

                var calibration = new CalibrationInfo();
                var points = new List<CalibrationInfo.CalibrationPoint>();
                // Reads at most nine points, CALPOINT1 to CALPOINT9; a point missing any of its
                // four keys is skipped, and later points then move down one index.
                for (int n = 1; n <= 9; n++)
                {
                    string prefix = "CALPOINT" + n + ".";
                    if (!kv.ContainsKey(prefix + "XFACTOR") ||
                        !kv.ContainsKey(prefix + "YFACTOR") ||
                        !kv.ContainsKey(prefix + "LAT") ||
                        !kv.ContainsKey(prefix + "LON"))
                        continue;

                    double mapX = (double) kv[prefix + "XFACTOR"];
                    double mapY = (double) kv[prefix + "YFACTOR"];
                    double lat = (double) kv[prefix + "LAT"];
                    double lon = (double) kv[prefix + "LON"];
                    // The test is on the sum, so it also skips points whose values cancel out, for
                    // example mapX 10, mapY 0, lat -5, lon -5.
                    if (mapX + mapY + lat + lon == 0)
                        continue;

                    // Each call builds new objects, so the grid helpers can overwrite the
                    // calibration's points while the points list keeps the values as read.
                    calibration.CalibrationPoints.Add(NewCalibrationPoint(lon, lat, mapX, mapY));
                    points.Add(NewCalibrationPoint(lon, lat, mapX, mapY));
                }

                // The indexer throws when DATUM is absent, and the file is then rejected.
                calibration.Datum7 = new GeoDatum((string) kv["DATUM"]);

                switch ((string) kv["PROJECTION"])
                {
                    case "Geographic":
                        calibration.CalMode = CalMode.Projected;
                        calibration.ProjParams = (string) kv["Projection"];
                        calibration.CalPointsAreLatLon = true;
                        break;
                    case "Nautical":
                        calibration.ProjParams = new GeoGrid((string) kv["MapType"], (string) kv["DATUM"]).ProjParams;
                        calibration.CalMode = CalMode.Projected;
                        calibration.CalPointsAreLatLon = false;
                        // Indexes up to points[8], so nine kept points are required; fewer raise
                        // an out-of-range exception and the file is rejected.
                        UseCornerPoints(calibration, points);
                        break;
                    case "WebMercator":
                    case "Raw":
                        calibration.CalMode = CalMode.GCP;
                        calibration.CalPointsAreLatLon = true;
                        break;
                    case "Mercator":
                        calibration.CalMode = CalMode.GCP;
                        calibration.CalPointsAreLatLon = true;
                        AlignGridPoints(calibration, points);
                        break;
                    case "LambertConformalConic":
                        calibration.CalMode = CalMode.Projected;
                        // For example, an EPSG value of 32633 gives "EPSG:32633".
                        calibration.ProjParams = "EPSG:" + kv["EPSG"].ToString();
                        UseCornerPoints(calibration, points);
                        break;
                }

                MapItem mapItem = new MapItem
                {
                    Calibration = calibration
                };

                // Set when any of the four bounds is missing, so the area is then computed from
                // the calibration instead.
                bool areaIncomplete = false;

                if (kv.ContainsKey("DESCRIPTION"))
                    mapItem.Name = (string) kv["DESCRIPTION"];
                if (kv.ContainsKey("Map_Info"))
                    mapItem.Info = (string) kv["Map_Info"];
                if (kv.ContainsKey("SCALE"))
                    mapItem.Scale = System.Convert.ToInt32(kv["SCALE"]);

                if (kv.ContainsKey("North"))
                    mapItem.AreaNorth = (double) kv["North"];
                else
                    areaIncomplete = true;

                if (kv.ContainsKey("West"))
                    mapItem.AreaWest = (double) kv["West"];
                else
                    areaIncomplete = true;

                if (kv.ContainsKey("South"))
                    mapItem.AreaSouth = (double) kv["South"];
                else
                    areaIncomplete = true;

                if (kv.ContainsKey("East"))
                    mapItem.AreaEast = (double) kv["East"];
                else
                    areaIncomplete = true;

                // Bounds that were read from the file are already set on mapItem before this call.
                if (areaIncomplete)
                    mapItem.Calibration.ComputeMapArea(mapItem);

                return mapItem;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private static CalibrationInfo.CalibrationPoint NewCalibrationPoint(double lon, double lat, double mapX, double mapY)
        {
            return new CalibrationInfo.CalibrationPoint
            {
                GeoPoint = new CalibrationInfo.Point { X = lon, Y = lat },
                MapPoint = new CalibrationInfo.Point { X = mapX, Y = mapY }
            };
        }

        // Reduces a 3x3 point grid to its four corners; the first three points carry the column longitudes and row latitudes
        private static void UseCornerPoints(CalibrationInfo calibration, List<CalibrationInfo.CalibrationPoint> points)
        {
            var calPoints = calibration.CalibrationPoints;

            // In the row-major grid, index 2 is the top-right point, index 6 the bottom-left and
            // index 8 the bottom-right, while calPoints[0] keeps the top-left. With column
            // longitudes 10, 11, 12 and row latitudes 50, 49, 48, corners 1 to 3 get geo points
            // (12,50), (10,48) and (12,48).
            calPoints[1].GeoPoint.X = points[2].GeoPoint.X;
            calPoints[2].GeoPoint.X = points[0].GeoPoint.X;
            calPoints[3].GeoPoint.X = points[2].GeoPoint.X;
            calPoints[1].GeoPoint.Y = points[0].GeoPoint.Y;
            calPoints[2].GeoPoint.Y = points[2].GeoPoint.Y;
            calPoints[3].GeoPoint.Y = points[2].GeoPoint.Y;

            // Map positions come straight from the matching grid positions, so each corner keeps
            // its own pixel location.
            calPoints[1].MapPoint.X = points[2].MapPoint.X;
            calPoints[1].MapPoint.Y = points[2].MapPoint.Y;
            calPoints[2].MapPoint.X = points[6].MapPoint.X;
            calPoints[2].MapPoint.Y = points[6].MapPoint.Y;
            calPoints[3].MapPoint.X = points[8].MapPoint.X;
            calPoints[3].MapPoint.Y = points[8].MapPoint.Y;

            // Replaces the list with a new list holding only the first four entries, dropping the
            // other five grid points.
            calibration.CalibrationPoints = calibration.CalibrationPoints.Take(4).ToList();
        }

        // Aligns a 3x3 point grid to the column longitudes and row latitudes of the first three points
        private static void AlignGridPoints(CalibrationInfo calibration, List<CalibrationInfo.CalibrationPoint> points)
        {
            var calPoints = calibration.CalibrationPoints;

            // Starts at 1 because point 0 already holds the first column's longitude and the first
            // row's latitude. For index i, the column is i % 3 and the row is i / 3; for example,
            // i = 5 takes the longitude of points[2] and the latitude of points[1]. Map positions
            // are left unchanged. Nine calibration points are required, or the indexer throws.
            for (int i = 1; i < 9; i++)
            {
                calPoints[i].GeoPoint.X = points[i % 3].GeoPoint.X;
                calPoints[i].GeoPoint.Y = points[i / 3].GeoPoint.Y;
            }
        }
    }
}
