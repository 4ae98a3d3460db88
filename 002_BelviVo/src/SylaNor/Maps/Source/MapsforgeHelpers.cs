/*
 * Connects Mapsforge map files and render themes to the application's map items, icons and POI
 * drawing. Import reads a map file's header into a new MapItem. GetStyles turns a POI's tags into
 * a theme lookup and picks one POI style and one label style for a zoom level. GetIcon and
 * RenderPoi both build on GetStyles. GetIcon keeps bitmaps in a static cache, and RenderPoi skips
 * POIs already recorded in a cache that the caller passes in.
 */
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;
using MapsforgeSharp.Reader;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;
using BelviVo;
using BelviVo.Renderthemes;
using BelviVo.UI;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wj;
using Bitmap = Eto.Drawing.Bitmap;
using Image = Eto.Drawing.Image;

namespace SylaNor.Maps.Source
{
    public class MapsforgeHelpers
    {
        /// <summary>
        /// Static, so cached icons live across calls and themes; GetIcon's key includes theme name
        /// and size to keep their entries apart.
        /// </summary>
        private static ObjectCache<string, Image> _listIconCache = new ObjectCache<string, Image>();

        [Obsolete("use InitRenderTheme(MapItem)")]
        public static RenderThemeEx LoadRenderTheme(object themeFile, out string error)
        {
            error = "";
            return null;
        }

        public static RenderThemeEx CreateRenderTheme(object themeFile)
        {
            // themeFile must be a string; any other type throws InvalidCastException on this cast.
            return RenderThemeFactory.GetCustomRenderTheme((string)themeFile);
        }

        public static MapItem Import(object mapfile)
        {
            // The using block disposes the stream even if MapFile construction throws; Close is
            // only reached on success.
            using (Stream stream = File.OpenRead((string)mapfile))
            {
                MapFile mapFile = new MapFile(stream, null);
                MapsforgeSharp.Core.Model.BoundingBox boundingBox = mapFile.BoundingBox;
                MapItem mapItem = new MapItem();
                mapItem.AreaNorth = boundingBox.MaxLatitude;
                mapItem.AreaEast = boundingBox.MaxLongitude;
                mapItem.AreaSouth = boundingBox.MinLatitude;
                mapItem.AreaWest = boundingBox.MinLongitude;
                mapItem.MaxZoomLevel = mapFile.MapFileInfo.ZoomLevelMax;
                int minZoomLevel;
                // Minimum zoom is clamped to at least 3: a header value of 0, 1 or 2 gives 3,
                // while 5 stays 5.
                if (mapFile.MapFileInfo.ZoomLevelMin > 2)
                {
                    minZoomLevel = mapFile.MapFileInfo.ZoomLevelMin;
                }
                else
                {
                    minZoomLevel = 3;
                }
                mapItem.MinZoomLevel = minZoomLevel;
                mapItem.Name = LanraVia.Extensions.ToProperCase(Path.GetFileNameWithoutExtension((string)mapfile), true);
                mapItem.Info = mapFile.MapFileInfo.Comment;
                // Keeps the full path passed in, not just the file name used for Name.
                mapItem.Url = (string)mapfile;
                mapItem.Vecmapsettings = new VecmapSettings();
                mapFile.Close();
                return mapItem;
            }
        }

        public static void GetStyles(IList<Tag> tags, object renderTheme, out SingleStyle poiStyle, out SingleStyle labelStyle, out string label, float zoom = 0f)
        {
            RenderThemeEx renderThemeEx = (RenderThemeEx)renderTheme;
            // Only tags whose key the theme knows go into the lookup string, so unrelated tags do
            // not change the style found.
            string text = string.Join(SJ0.Q903(8200), from t in tags
                                                       where renderThemeEx.MapsforgeAllKeys.Contains(t.Key)
                                                       select t.KeyValue);
            Style style = renderThemeEx.MapsforgeGetStyle(text, SJ0.Q903(22788));
            poiStyle = null;
            labelStyle = null;
            // All outputs are reset before the early return, so callers get null styles and an
            // empty label when nothing matches.
            label = string.Empty;
            if (style == null || !style.HasNodeStyles)
            {
                return;
            }
            foreach (SingleStyle singleStyle in style.Styles)
            {
                // A zero bound counts as unset and becomes 16..32; this writes into the theme's
                // own styles, so later calls see the defaults.
                if (singleStyle.MinZoom == 0f)
                {
                    singleStyle.MinZoom = 16f;
                }
                if (singleStyle.MaxZoom == 0f)
                {
                    singleStyle.MaxZoom = 32f;
                }
                // Zoom 0 turns off zoom filtering; with zoom 14 and the default 16..32 range this
                // style is skipped.
                if (!(zoom == 0f) && !LanraVia.HelperX.IsBetween((double)zoom, (double)singleStyle.MinZoom, (double)singleStyle.MaxZoom))
                {
                    continue;
                }
                // Later matches overwrite earlier ones, so the last matching POI style and the
                // last label style in Styles win.
                if (singleStyle.IsPoi)
                {
                    poiStyle = singleStyle;
                    continue;
                }
                if (!singleStyle.IsLabel)
                {
                    continue;
                }
                // A label style is taken only if the POI has a non-empty value for that style's
                // key K.
                string tagValue = tags.FirstOrDefault(t => t.Key == singleStyle.K)?.Value;
                if (!string.IsNullOrEmpty(tagValue))
                {
                    labelStyle = singleStyle;
                    label = tagValue;
                }
            }
        }

        public static IList<Tag> ParseTags(object text)
        {
            // Splits on line breaks and commas, drops empty pieces, then keeps only pieces
            // containing the key/value marker before building Tag objects.
            string[] source = ((string)text).Split(new char[3]
            {
            '\n',
            '\r',
            ','
            }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<string> enumerable = from t in source
                                             where t.Contains(SJ0.Q903(19300))
                                             select t;
            return (from t in enumerable
                    select new Tag(t)).ToList();
        }

        public static string GetTagValue(object tags, string key = "name")
        {
            return "";
        }

        public static Image GetIcon(object tags, object renderTheme, int size = 16)
        {
            // Raw tag text, theme name and size together form the key, so the same tags at 16 and
            // 32 pixels are cached separately.
            string key = string.Concat(new string[5]
            {
            (string)tags,
            SJ0.Q903(472),
            ((RenderThemeEx)renderTheme).Name,
            SJ0.Q903(472),
            size.ToString()
            });
            Image image;
            if (_listIconCache.TryGetValue(key, out image))
            {
                return image;
            }
            Bitmap bitmap = null;
            // Text without the marker skips style lookup and falls through to the default mark
            // below.
            if (((string)tags).Contains(SJ0.Q903(19300)))
            {
                SingleStyle poiStyle;
                GetStyles(ParseTags(tags), renderTheme, out poiStyle, out _, out _);
                if (poiStyle != null && poiStyle.Image != null)
                {
                    bitmap = EtoHelper.LoadBitmap(poiStyle.Image, poiStyle.ImageSrc, size);
                }
            }
            // Fallback generic mark when the theme gives no POI image or the load returned null.
            if (bitmap == null)
            {
                MarkStyle markStyle = new MarkStyle();
                markStyle.Symbol = SJ0.Q903(22820);
                bitmap = QvxApp.StyleFactory.GetBitmap(markStyle, size, "");
            }
            // Null results are not cached, so a failed lookup is retried on the next call.
            if (bitmap != null)
            {
                _listIconCache.AddItem(key, bitmap);
            }
            return bitmap;
        }

        public static bool RenderPoi(object poi, float zoom, float iconSize, float fontSize, ObjectCache<int, bool> cache, object renderTheme, object mapControl, object renderer, object layer)
        {
            int hash = 0;
            if (cache != null)
            {
                // The cache is keyed by the POI's hash code; a hit returns true at once, as if
                // drawn.
                hash = poi.GetHashCode();
                if (cache.ContainsKey(hash))
                {
                    return true;
                }
            }
            SingleStyle poiStyle;
            SingleStyle labelStyle;
            string label;
            GetStyles(((PointOfInterest)poi).Tags, renderTheme, out poiStyle, out labelStyle, out label, zoom);
            // A POI is drawn if either style matched, so label-only POIs pass a null POI style.
            if (poiStyle != null || labelStyle != null)
            {
                Coordinate point = new Coordinate(((PointOfInterest)poi).Position.Latitude, ((PointOfInterest)poi).Position.Longitude);
                Vector3 position = ((IMapControlQvx1)mapControl).WorldShape.CoordinateToWorld(point);
                ((MapmarksRendererWorld)renderer).dZz(poiStyle, labelStyle, label, point, position, iconSize, fontSize, (string)layer, "", true, 0L);
                // Only drawn POIs are cached; POIs with no style are re-evaluated on every call.
                cache?.AddItem(hash, true);
                return true;
            }
            return false;
        }
    }
}
