/*
 * Converts between the program's marks and KML or KMZ files, in both directions. Export turns
 * waypoints, tracks and routes into placemarks under one top-level folder, builds line and icon
 * styles from each mark's style, and writes either plain KML or a KMZ archive that also holds
 * rendered icon images. ReadAsync parses a KML or KMZ stream and flattens every placemark into a
 * list. It then turns points into waypoints and line geometries into tracks, appending each to the
 * shared marks list. The kmzfiledict and destfolder fields are set by ReadAsync before parsing,
 * and SetIconStyle later uses them to resolve icon links to image bytes.
 */
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Db;
using System.IO;
using Eto.Drawing;
using SharpKml.Dom;
using SharpKml.Engine;
using SharpKml.Base;
using Placemark = SharpKml.Dom.Placemark;
using Feature = SharpKml.Dom.Feature;
using Vector = SharpKml.Base.Vector;
using System.Linq;
using System.Threading.Tasks;
using System;
using Track = LanraVia.Db.Track;
using Waypoint = LanraVia.Db.Waypoint;
using static LanraVia.HelperX;
using static BelviVo.QvxApp;
using BelviVo.UI;
using System.Collections;
using StyleSelector = SharpKml.Dom.StyleSelector;

namespace Wj
{
    public partial class Sw8
    {
        private object error;
        /// <summary>
        /// Read results are appended here and never cleared, so calling ReadAsync twice on one
        /// instance accumulates the marks of both files.
        /// </summary>
        private List<IMarkEx> marks;
        private object fileorfolder;
        /// <summary>
        /// Maps archive entry paths to their bytes when the source is a KMZ, and is null otherwise.
        /// SetIconStyle looks up icon links here before trying the file system.
        /// </summary>
        private Dictionary<string, byte[]> kmzfiledict;
        /// <summary>
        /// Directory of the source file, used by SetIconStyle to resolve relative icon paths that
        /// do not exist as given.
        /// </summary>
        private object destfolder;

        public Sw8()
        {
            marks = new List<IMarkEx>();
        }

        /// <summary>
        /// Returns the number of top-level features in the exported folder, not the number of
        /// marks. For example, 2 waypoints, 1 track and 1 route with 3 stations give 4, because the
        /// route and its stations sit in one subfolder.
        /// </summary>
        public int Export(string filename, List<IMarkEx> marks, string creator)
        {
            int count = 0;

            try
            {
                var kml = new SharpKml.Dom.Kml();
                var folder = new SharpKml.Dom.Folder
                {
                    Name = SJ0.Q903(169510),
                    Description = new SharpKml.Dom.Description() { Text = SJ0.Q903(169532) + creator }
                };

                // Stays null for plain KML; MakeIconStyle writes into it only in its KMZ branch,
                // so the null is never touched.
                Dictionary<string, byte[]> files = null;
                // The output format is chosen purely by the file name's suffix, compared
                // case-sensitively here, unlike the case-invariant check in ReadAsync.
                bool iskmz = filename.EndsWith(SJ0.Q903(152690));
                if (iskmz)
                {
                    files = new Dictionary<string, byte[]>();
                }

                foreach (var mark in marks)
                {
                    if (mark is WaypointEx)
                    {
                        folder.AddFeature(MakeWaypointPlacemark(mark.Mark, iskmz, files));
                    }
                    else if (mark is TrackEx)
                    {
                        folder.AddFeature(MakeTrackPlacemark(mark.Mark, (mark as TrackEx).Track));
                    }
                    else if (mark is RouteEx)
                    {
                        // A route becomes its own subfolder holding its line as one placemark plus
                        // a point placemark for each station, so it counts as a single top-level
                        // feature.
                        var routefolder = new SharpKml.Dom.Folder
                        {
                            Name = SJ0.Q903(169564) + mark.Mark.Name
                        };
                        folder.AddFeature(routefolder);
                        routefolder.AddFeature(MakeTrackPlacemark(mark.Mark, (mark as RouteEx).Track));

                        foreach (RouteWaypoint station in (mark as RouteEx).JustStations())
                        {
                            routefolder.AddFeature(MakeWaypointPlacemark(station, iskmz, files));
                        }
                    }
                }

                kml.Feature = folder;
                // KmlFile.Create is called with duplicate-id checking turned off.
                var kmlfile = KmlFile.Create(kml, false);

                // In KMZ mode the icon images collected while building placemarks are added to the
                // archive under the same relative names that the icon links use.
                if (iskmz)
                {
                    var kmz = KmzFile.Create(kmlfile);
                    foreach (var file in files)
                    {
                        using (new MemoryStream(file.Value))
                        {
                            kmz.AddFile(file.Key, file.Value);
                        }
                    }

                    using (var stream = File.Create(filename))
                    {
                        kmz.Save(stream);
                    }
                }
                else
                {
                    using (var stream = File.Create(filename))
                    {
                        kmlfile.Save(stream);
                    }
                }

                count = folder.Features.Count();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return count;
        }

        /// <summary>
        /// Expects the mark to also implement IMarkPoint and IMarkStyle, because it reads
        /// coordinates and style through those casts. SharpKml's Vector takes latitude, then
        /// longitude, then altitude.
        /// </summary>
        Placemark MakeWaypointPlacemark(IMark mark, bool iskmz, Dictionary<string, byte[]> files)
        {
            var point = mark as IMarkPoint;
            var placemark = new Placemark()
            {
                Geometry = new SharpKml.Dom.Point() { Coordinate = new Vector(point.Lat, point.Lon, point.Alt) }
            };
            placemark.Name = mark.Name;
            placemark.Description = new SharpKml.Dom.Description() { Text = mark.Info };
            placemark.AddStyle(MakeIconStyle(mark as IMarkStyle, iskmz, files));
            return placemark;
        }

        /// <summary>
        /// Each segment becomes its own LineString inside one MultipleGeometry, so gaps between
        /// segments are kept instead of being joined into a single line.
        /// </summary>
        Placemark MakeTrackPlacemark(IMark mark, Segments segments)
        {
            var multigeom = new MultipleGeometry();

            foreach (Segment segment in segments)
            {
                var coords = new CoordinateCollection();
                foreach (IMarkPoint point in segment)
                {
                    coords.Add(ConvertCoord(point.Coordinate));
                }

                // Tessellate asks viewers to drape the line along the ground.
                var line = new LineString() { Tessellate = true, Coordinates = coords };
                multigeom.AddGeometry(line);
            }

            var placemark = new Placemark();
            placemark.Geometry = multigeom;
            placemark.Name = mark.Name;
            placemark.Description = new SharpKml.Dom.Description() { Text = mark.Info };
            placemark.AddStyle(MakeNormalStyle(mark as IMarkStyle));
            return placemark;
        }

        Style MakeNormalStyle(IMarkStyle a)
        {
            LineStyle b = null;

            // Called before reading Color1 and Size1 so that a mark without style values gets
            // defaults. This runs on the mark itself, so exporting can change the marks passed in.
            LanraVia.Db.Style.StyleExtensions.SetDefaultStyle(a, false);

            b = new LineStyle
            {
                Color = Argb2Color(a.Color1),
                Width = LanraVia.Db.Style.StyleExtensions.StyleSizeToLinePixel(a.Size1),
            };

            return new Style { Line = b };
        }

        /// <summary>
        /// In KMZ mode the style is rendered to a PNG and stored under a relative name inside the
        /// archive; otherwise the icon is an absolute URI taken from SJ0.Q903, with one choice for
        /// route stations and another for all other marks.
        /// </summary>
        Style MakeIconStyle(IMarkStyle markstyle, bool iskmz, Dictionary<string, byte[]> files)
        {
            LanraVia.Db.Style.StyleExtensions.SetDefaultStyle(markstyle, false);

            Uri href;
            if (iskmz)
            {
                byte[] image = EtoHelper.j44(BelviVo.QvxApp.StyleFactory.GetBitmap(markstyle, 0f, ""), ImageFormat.Png);
                // The entry name comes from the first 30 characters of the style's string form
                // plus a suffix, so marks with matching styles share one archive entry, with the
                // later write replacing the earlier.
                string name = LanraVia.Db.Style.StyleExtensions.GetStyleToString(markstyle).Substring(0, 30) + SJ0.Q903(752);
                files[name] = image;
                href = new Uri(name, UriKind.Relative);
            }
            else
            {
                href = new Uri(markstyle is RouteWaypoint ? SJ0.Q903(169710) : SJ0.Q903(169580));
            }

            // A Color1 of 0 is treated as unset and replaced with Rgb2Color(255, 0, 0).
            int color = markstyle.Color1 == 0 ? LanraVia.HelperX.Rgb2Color(255, 0, 0) : markstyle.Color1;

            var iconstyle = new IconStyle
            {
                Color = Argb2Color(color),
                Icon = new IconStyle.IconLink(href)
            };

            return new Style { Icon = iconstyle };
        }

        Vector ConvertCoord(LanraVia.Geo.Coordinate a)
        {
            return new Vector(a.Latitude, a.Longitude, a.Altitude);
        }

        /// <summary>
        /// Splits the int color into bytes through Color2Argb and passes the fourth byte as
        /// Color32's first argument, followed by the first three bytes in order.
        /// </summary>
        SharpKml.Base.Color32 Argb2Color(int a)
        {
            var argb = (byte[])Color2Argb(a);
            return new SharpKml.Base.Color32(argb[3], argb[0], argb[1], argb[2]);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later reads and can modify it.
        /// </summary>
        public List<IMarkEx> Marks
        {
            get => marks;
        }

        public string Error { get => (string)error; }

        /// <summary>
        /// Takes ownership of the stream: it is disposed in the finally block whether parsing
        /// succeeds, fails or the stream is null. Format detection uses only the source file's
        /// extension, compared ignoring case.
        /// </summary>
        public async Task ReadAsync(Stream filestream, string sourcefile)
        {
            try
            {
                if (filestream != null)
                {
                    bool isKmz = LanraVia.Extensions.EqualCaseInvariant(Path.GetExtension(sourcefile), SJ0.Q903(152948));
                    KmlFile kmlfile = null;
                    // Reset so that images from a previously read KMZ cannot satisfy icon lookups
                    // for a plain KML file.
                    kmzfiledict = null;
                    destfolder = Path.GetDirectoryName(sourcefile);

                    string k = string.Empty;
                    if (isKmz)
                    {
                        var kmz = KmzFile.Open(filestream);
                        ReadKmzFileDict(kmz);
                        k = kmz.ReadKml();
                    }
                    else
                    {
                        using (var kmlreader = new StreamReader(filestream))
                        {
                            k = kmlreader.ReadToEnd();
                        }
                    }

                    // Both branches end with the KML text in k. Parsing that text with the parser
                    // gives one code path for styles and features.
                    var kmlparser = new Parser();
                    kmlparser.ParseString(k, false);
                    kmlfile = KmlFile.Create(kmlparser.Root, true);

                    await ReadKmlFileAsync(kmlfile);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                filestream?.Dispose();
            }
        }

        /// <summary>
        /// Loads every archive entry into memory, except those whose path ends with the suffix from
        /// SJ0.Q903, compared ignoring case. Dictionary.Add throws if the same path appears twice.
        /// </summary>
        void ReadKmzFileDict(KmzFile kmz)
        {
            var dict = new Dictionary<string, byte[]>();

            foreach (var filepath in kmz.Files.ToList())
            {
                if (LanraVia.Extensions.EndsWithCaseInvariant(filepath, SJ0.Q903(144928)))
                    continue;

                byte[] b = kmz.ReadFile(filepath);
                dict.Add(filepath, b);
            }

            kmzfiledict = dict;

        }

        /// <summary>
        /// Splits the document's styles into plain Style objects and StyleMapCollection objects,
        /// then resolves each placemark's style through JEQ. Placemark geometries other than Point,
        /// MultipleGeometry and LineString are skipped.
        /// </summary>
        async Task ReadKmlFileAsync(KmlFile file)
        {
            List<StyleSelector> localstyles = file.Styles.Where(s => s is SharpKml.Dom.Style).ToList();
            List<StyleSelector> globalstyles = file.Styles.Where(s => s is StyleMapCollection).ToList();

            var kml = file.Root as SharpKml.Dom.Kml;
            if (kml == null)
                return;

            List<Placemark> placemarks = new List<Placemark>();
            ReadFeature(kml.Feature, placemarks);

            // Marks are added in name order, using culture-sensitive string comparison, rather
            // than in document order.
            placemarks.Sort((a, b) => string.Compare(a.Name, b.Name));

            foreach (var feature in placemarks)
            {
                // The style resolved here is tried first, and the placemark's own inline styles
                // are the fallback inside SetIconStyle and SetHighlightStyle.
                var globalstyle = JEQ(feature.StyleUrl, localstyles, globalstyles);
                var geom = feature.Geometry;
                if (geom is SharpKml.Dom.Point)
                {
                    Waypoint wayTarget;
                    var point = geom as SharpKml.Dom.Point;
                    // A missing altitude becomes 0.
                    wayTarget = new Waypoint()
                    {
                        Lat = point.Coordinate.Latitude,
                        Lon = point.Coordinate.Longitude,
                        Alt = point.Coordinate.Altitude ?? 0,
                        Name = feature.Name,
                        Info = feature.Description?.Text
                    };

                    await SetIconStyle(wayTarget, globalstyle, feature.Styles);
                    marks.Add(new WaypointEx(wayTarget, null));
                }
                else if (geom is SharpKml.Dom.MultipleGeometry)
                {
                    var waas = new Track()
                    {
                        Name = feature.Name,
                        Info = feature.Description?.Text
                    };

                    await SetHighlightStyle(waas, globalstyle, feature.Styles);

                    var multigeom = geom as SharpKml.Dom.MultipleGeometry;
                    var segs = new Segments();
                    // Only LineString children are read, and each becomes one segment; other
                    // geometry kinds inside the multi-geometry are dropped.
                    foreach (var line in multigeom.Geometry.OfType<LineString>())
                    {
                        segs.Add(ReadSegment(line.Coordinates));
                    }

                    var trackEx = new TrackEx(waas, null);
                    trackEx.Track = segs;
                    marks.Add(trackEx);
                }
                else if (geom is SharpKml.Dom.LineString)
                {
                    var track = new Track()
                    {
                        Name = feature.Name,
                        Info = feature.Description?.Text
                    };

                    await SetHighlightStyle(track, globalstyle, feature.Styles);

                    var linestring = geom as SharpKml.Dom.LineString;
                    // A single LineString yields a track with exactly one segment, which is filled
                    // in place after being added to segs.
                    var seg = new Segment();

                    var segs = new Segments();
                    segs.Add(seg);

                    var coords = linestring.Coordinates;
                    foreach (var item in coords)
                    {
                        seg.Add(new Trackpoint()
                        {
                            Lat = item.Latitude,
                            Lon = item.Longitude,
                            Alt = item.Altitude ?? 0d
                        });
                    }

                    var trackEx = new TrackEx(track, null);
                    trackEx.Track = segs;
                    marks.Add(trackEx);
                }
            }
        }

        Segment ReadSegment(CoordinateCollection coordinates)
        {
            var segment = new Segment();

            foreach (var item in coordinates)
            {
                segment.Add(new Trackpoint()
                {
                    Lat = item.Latitude,
                    Lon = item.Longitude,
                    Alt = item.Altitude ?? 0d
                });
            }

            return segment;
        }

        /// <summary>
        /// Depth-first walk through folders and documents that collects placemarks in document
        /// order. Features that are neither placemarks nor containers are ignored.
        /// </summary>
        void ReadFeature(Feature feature, List<Placemark> placemarks)
        {
            if (feature is Placemark placemark)
            {
                placemarks.Add(placemark);
                return;
            }

            if (feature is Container container)
            {
                foreach (var item in container.Features)
                    ReadFeature(item, placemarks);
            }


        }

        /// <summary>
        /// A missing KML color maps to 0, which MakeIconStyle treats as unset on a later export.
        /// </summary>
        int Color2(System.Nullable<Color32> a)
        {
            if (!a.HasValue)
                return 0;
            var c = a.Value;
            return LanraVia.HelperX.Argb2Color(c.Alpha, c.Red, c.Green, c.Blue);
        }

        /// <summary>
        /// Returns early and leaves the mark's style untouched when neither the resolved style nor
        /// the first inline style has a LineStyle. Only the first inline selector is checked, and
        /// only if it is a Style rather than a StyleMap.
        /// </summary>
        async Task SetHighlightStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            LineStyle linestyle = null;

            try
            {
                linestyle = globalstyle?.Line;

                if (linestyle is null)
                {
                    linestyle = (localstyles?.FirstOrDefault() as Style)?.Line;
                }

                if (linestyle is null)
                {
                    return;
                }

                // Color2 is set to all-zero components, and a missing width falls back to a size
                // of 100.
                markstyle.Color1 = Color2(linestyle.Color);
                markstyle.Color2 = LanraVia.HelperX.Argb2Color(0, 0, 0, 0);
                markstyle.Size1 = linestyle.Width.HasValue
                    ? LanraVia.Db.Style.StyleExtensions.LinePixelToStyleSize((float)linestyle.Width.Value)
                    : 100;
                // Flagstyle 2 is the value set for line styles; SetIconStyle uses 1.
                markstyle.Flagstyle = 2;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Resolves the icon link in order: first an entry in the loaded archive, then a web URL
        /// downloaded by LoadWebIconAsBase64, then a file path as given, and finally that path
        /// relative to destfolder.
        /// </summary>
        async Task SetIconStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            IconStyle iconstyle = null;

            try
            {
                iconstyle = globalstyle?.Icon;

                if (iconstyle is null)
                {
                    iconstyle = (localstyles?.FirstOrDefault() as Style)?.Icon;
                }

                if (iconstyle is null)
                {
                    return;
                }

                Uri kmluri = (iconstyle.Icon as BasicLink)?.Href;

                if (kmluri == null)
                {
                    return;
                }

                if (kmzfiledict != null)
                {
                    // Archive lookup uses the link text exactly as written, so it must match the
                    // entry path, including case.
                    if (kmzfiledict.TryGetValue(kmluri.OriginalString, out byte[] t))
                    {
                        markstyle.Symbol = LanraVia.Extensions.ArrayToBase64String(t);
                        markstyle.Flagstyle = 1;
                        return;
                    }
                }

                var bs4 = kmluri.OriginalString;
                if (string.IsNullOrEmpty(bs4))
                {
                    return;
                }

                // Symbol holds the raw link until one of the later steps replaces it with Base64
                // image data. If no step applies, the link or combined path stays in Symbol while
                // Flagstyle is already 1.
                markstyle.Symbol = bs4;
                markstyle.Flagstyle = 1;

                if (LanraVia.Extensions.IsWebUrl(markstyle.Symbol))
                {
                    await LanraVia.Db.Style.MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
                    return;
                }

                // A path that does not exist as given is treated as relative to the source file's
                // directory.
                if (!File.Exists(markstyle.Symbol))
                {
                    markstyle.Symbol = Path.Combine((string)destfolder, markstyle.Symbol);
                }

                // When the file is found, its bytes replace the path in Symbol as Base64.
                if (File.Exists(markstyle.Symbol))
                {
                    var bytes = File.ReadAllBytes(markstyle.Symbol);
                    markstyle.Symbol = LanraVia.Extensions.ArrayToBase64String(bytes);
                    markstyle.Flagstyle = 1;
                }
            }
            catch (Exception)
            {

                throw;
            }



        }





    }
}
