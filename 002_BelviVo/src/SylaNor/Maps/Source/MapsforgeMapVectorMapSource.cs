/*
 * Renders a mapsforge vector map file as bitmap tiles for the map scene, with the file's points of
 * interest drawn on top. Init opens the file, loads the render theme and sets up a tile cache and
 * a POI cache. DrawAsync walks the web tiles covering the view and builds any missing tile through
 * ExtractNextTile, which reads the tile's ways and sends each through DrawingWay to a per-tile
 * renderer before rasterising it. Cached tile images are then added to the scene. A render density
 * change clears both caches and reloads the theme if its name changed.
 */
using Eto.Drawing;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using LanraVia.Tiles;
using BelviVo.Renderthemes;
using SylaNor.Maps.Export;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// vec map source for mapsforge maps - vector maps.
    /// </summary>
    public class MapsforgeMapVectorMapSource : VectorMapSource
    {
        MapItem _mapItem;
        QvxMapsforge.MapsforgeMap _mapsforgeMap = null;

        RenderThemeEx _renderThemeEx;

        /// <summary>
        /// Holds up to 10000 entries and is handed to MapsforgeHelpers.RenderPoi. It is cleared on
        /// a density change and on every bitmap transformation.
        /// </summary>
        ObjectCache<int, bool> _poiCache;
        /// <summary>
        /// Holds up to 1000 rendered tiles, keyed by theme name plus tile text, so tiles built with
        /// another theme are never reused.
        /// </summary>
        ObjectCache<string, MfImageTile> _tileCache;

        /// <summary>
        /// l1 counts every way given to DrawingWay. l2 counts ways that get past the small-way
        /// check, and only l2 appears in the statistic. p2 and p3 track ways checked below zoom 12.
        /// ResetRenderStatistic leaves all four counters unchanged.
        /// </summary>
        int l1; // processed ways
        int l2; // drawn ways
        int p2; // points in small ways
        int p3; // skipped small ways

        MapmarksRendererWorld _poisRenderer;

        /// <summary>
        /// presets quick.maps style setting for this kind of source.
        /// </summary>
        public override void Init(IMarkEx locale, IMapControlQvx1 map, ReportProgressDelegate reportProgress)
        {
            base.Init(locale, map, reportProgress);

            // The POI renderer is registered with the world render objects only if it is not
            // already there.
            _poisRenderer = new MapmarksRendererWorld(_mapControl, locale.Mark.Name);
            RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _poisRenderer);

            _mapItem = (MapItem)locale.Mark;
            _vmapSettings = (VecmapSettings)_mapItem.Vecmapsettings;

            _tileCache = new ObjectCache<string, MfImageTile>(1000, _mapItem.Name);

            _poiCache = new ObjectCache<int, bool>(10000, _mapItem.Name);

            // The open stream is owned by MapsforgeMap, which Dispose releases.
            FileStream file = File.OpenRead(_mapItem.Url);
            _mapsforgeMap = new QvxMapsforge.MapsforgeMap(file);

            _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);

            InitializeTileSource();
            ProjectionMap.Id = ToString();
        }

        public override void ApplyChange(IMarkEx locale, WhatsChanging whatsChanging)
        {
            base.ApplyChange(locale, whatsChanging);

            _mapItem = (MapItem)locale.Mark;
            _vmapSettings = _mapItem.Vecmapsettings;

            // Only a density change drops cached tiles and POIs; any other change just refreshes
            // the settings.
            if (whatsChanging == WhatsChanging.RenderDensity)
            {
                _tileCache.Clear();
                _poiCache.Clear();
                _poisRenderer.Clear();

                RenderThemeEx render = _renderThemeEx;

                // With no theme loaded, oldName is null, so any configured theme name triggers a
                // reload.
                string oldName = render != null ? render.Name : null;
                if (oldName != _mapItem.Vecmapsettings.RenderTheme)
                {
                    _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
                }
            }
        }

        /// <summary>
        /// free up, fire for end
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Dispose returns early if Init never created the map.
            QvxMapsforge.MapsforgeMap m = _mapsforgeMap;
            if (m == null)
            {
                return;
            }

            m.Dispose();
        }

        /// <summary>
        /// reset from menu, f.e.
        /// </summary>
        public override void ResetRenderStatistic()
        {
            RenderStatistic = "";
        }

        public override void UpdateRenderStatistic()
        {
            RenderStatistic = String.Format("POIs: {0} | Tile Cache: {1} | Labels/Lines/Pts {2}", Units.FormatInt1000(_poiCache.Count), Units.FormatInt1000(_tileCache.Count), Units.FormatInt1000(l2));
        }

        void ClearCache()
        {
            _poiCache.Clear();
            _poisRenderer.Clear();
        }

        void ClearTileCache()
        {
        }

        protected override void Transformation2Bitmap()
        {
            base.Transformation2Bitmap();
            // Only POI state is reset here; the tile cache survives, so tiles are reused after the
            // transformation.
            ClearCache();
        }

        protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.DrawAsync(cancellationtoken, graphics);

            foreach (WebTile tile in WebTiles.TileListArea(_tile, _tile.Level, 0, 1000))
            {
                if (cancellationtoken.IsCancellationRequested)
                {
                    return;
                }

                MfImageTile img = null;

                // Prefixing the theme name means a theme switch misses the cache and renders fresh
                // tiles.
                string cachekey = _renderThemeEx.Name + tile.ToString();

                if (!_tileCache.ContainsKey(cachekey))
                {
                    Size size = _mainLayer.OriginalTilePixelSize;

                    int w = size.Width, h = size.Height;

                    // A cancelled extraction returns null and is not cached, so TryGetValue below
                    // fails and the loop moves on.
                    MfImageTile newTile = ExtractNextTile(tile, _tile.Level, w, h, cancellationtoken);

                    if (newTile != null)
                    {
                        _tileCache.AddItem(cachekey, newTile);
                    }
                }

                if (!_tileCache.TryGetValue(cachekey, out img))
                {
                    continue;
                }

                SetAvailableTileFromCache(img);

                // POIs come from the cached tile, so they are re-rendered on every draw without
                // reading the file again.
                if (_vmapSettings.RenderMapsforgeInternalPois)
                {
                    // works only with mapsforge API
                    foreach (PointOfInterest poi in img.Pois)
                    {
                        MapsforgeHelpers.RenderPoi(poi, _tile.Level, 1, 1, _poiCache, _renderThemeEx, _mapControl, _poisRenderer, "");
                    }
                }
            }

            // When printing, the collected POIs are also exported into the scene.
            if (graphics.IsPrinting)
            {
                _poisRenderer.Export(_scene, _tile, graphics.ExportParameter);
            }
        }

        void SetAvailableTileFromCache(MfImageTile tile)
        {
            int draworder = 1;

            // Overlays never add the base tile image.
            if (_isOverlay)
            {
                return;
            }

            // The bounds are passed in the order left, top, bottom, right.
            _scene.AddImage(draworder, tile.Left, tile.Top, tile.Bottom, tile.Right, tile.Image, false);
        }

        MfImageTile ExtractNextTile(WebTile smalltile, int invLevel, int w, int h, CancellationToken cancellationtoken)
        {
            smalltile.RecalcBounds();
            // The north-west corner gives left/top and the south-east corner gives right/bottom,
            // so the renderer spans right - left by bottom - top pixels.
            CoordinateToPixel(new Coordinate(smalltile.North, smalltile.West), out float left, out float top);
            CoordinateToPixel(new Coordinate(smalltile.South, smalltile.East), out float right, out float bottom);

            // use new tile object
            SkiaRenderer tilerenderer = new SkiaRenderer(left, top, right - left, bottom - top, w, h);

            tilerenderer.Setup(_tile.Level, _vmapSettings);

            // Tile data is read at invLevel, which DrawAsync passes as the current view level.
            var ft = _mapsforgeMap.GetTileData(smalltile.X, smalltile.Y, invLevel);

            // The level doubles as scale, so it is compared with the 12 cut-off and with each
            // style's MinZoom/MaxZoom.
            float scale = invLevel;

            using (IEnumerator<MapsforgeSharp.Core.Datastore.Way> enumerator = ft.Ways.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Way mapsforgeWay = enumerator.Current;
                    // Cancellation discards the partly filled renderer and returns null.
                    if (cancellationtoken.IsCancellationRequested)
                    {
                        return null;
                    }
                    DrawingWay(mapsforgeWay, scale, tilerenderer);
                }
            }

            GraphicsRendererImg32OpenCv wayImage = new GraphicsRendererImg32OpenCv(w, h, 8, true);
            tilerenderer.RenderAsync(wayImage, CancellationToken.None); // std. not passing cancelled

            MfImageTile tile = new MfImageTile();
            tile.Left = left; tile.Top = top; tile.Right = right; tile.Bottom = bottom;
            tile.Image = wayImage.Image;
            // POIs are kept with the tile so DrawAsync can render them from the cache.
            tile.Pois = ft.PointOfInterests;
            return tile;
        }

        ListLatLon ConvertMultipolylineToLatLonArray(LatLong[][] geopoints)
        {
            var result = new ListLatLon();
            int n = geopoints.Length;

            // A single polyline leaves OuterInnerIdx unset, so callers receive its default.
            if (n == 1)
            {
                var singleLine = geopoints[0];
                int count = singleLine.Length;
                for (int j = 0; j < count; j++)
                {
                    result.Add(new LatLon { Lat = (float)singleLine[j].Latitude, Lon = (float)singleLine[j].Longitude });
                }
                return result;
            }

            // Each ring's start index is recorded, plus a final end index. Example: rings of 4 and
            // 3 points give OuterInnerIdx [0, 4, 7].
            int lastIdx = -1;
            var outerInnerIdx = new List<int>();
            for (int i = 0; i < n; i++) // i are polylines
            {
                outerInnerIdx.Add(lastIdx + 1);
                var Geopoints = geopoints[i];
                int r = Geopoints.Length;
                for (int j = 0; j < r; j++) // j are points
                {
                    lastIdx++;
                    result.Add(new LatLon { Lat = (float)Geopoints[j].Latitude, Lon = (float)Geopoints[j].Longitude });
                }
            }
            outerInnerIdx.Add(lastIdx + 1);
            result.OuterInnerIdx = outerInnerIdx.ToArray();
            return result;
        }

        void DrawingWay(Way mapsforgeWay, float scale, IRenderScene sideDataSave) // scale for font f.e.
        {
            l1++;
            ListLatLon latlons = ConvertMultipolylineToLatLonArray(mapsforgeWay.LatLongs);

            // Small-way culling applies only below zoom 12. Radius is the bounding box size over
            // two pixels' worth of degrees. For example, size 0.0005 with _degPerPixel 0.001 gives
            // 0.25, which is below 0.4, so the way is skipped. The negated comparison also skips a
            // NaN radius.
            if (scale < 12f)
            {
                p2 += latlons.Count;
                const double wayscaleFactorFontMain = 0.4;
                double radius = latlons.Boundingbox.Size / (_degPerPixel + _degPerPixel);
                if (!(radius >= wayscaleFactorFontMain))
                {
                    p3++;
                    return;
                }
            }

            l2++;

            // The style query joins, in tag order and with no separator, the KeyValue of every tag
            // whose key the theme knows.
            string query = string.Join("", mapsforgeWay.Tags.Where(t => _renderThemeEx.MapsforgeAllKeys.Contains(t.Key)).Select(t => t.KeyValue));
            Style style = _renderThemeEx.MapsforgeGetStyle(query, "mapsforgemapvectormapsource");

            if (style == null || style.Styles == null)
            {
                return;
            }

            float[] xs, ys;
            ToXY(latlons, out xs, out ys);

            foreach (SingleStyle dataStyle in style.Styles)
            {
                // Overlays drop filled areas so the map beneath stays visible.
                if (_isOverlay && dataStyle.IsFilledArea)
                {
                    continue;
                }

                if (!HelperX.IsBetween(scale, dataStyle.MinZoom, dataStyle.MaxZoom))
                {
                    continue;
                }

                if (dataStyle.IsLine)
                {
                    // Layer 0 keeps offset 0. Otherwise the offset is (Layer - 5) * 50: layer 7
                    // gives +100 and layer 3 gives -100. The +1 places lines above filled areas
                    // with the same draw order.
                    int offset = 0;
                    if (mapsforgeWay.Layer != 0)
                    {
                        offset = (mapsforgeWay.Layer - 5) * 50;
                    }
                    sideDataSave.AddElement(dataStyle.Draworder + offset + 1, xs, ys, dataStyle, string.Empty, latlons.OuterInnerIdx, false);
                }
                else if (dataStyle.IsArea)
                {
                    // Unfilled area outlines sit one draw order above filled areas of the same
                    // style order.
                    int offset = !dataStyle.IsFilledArea ? 1 : 0;
                    sideDataSave.AddElement(dataStyle.Draworder + offset, xs, ys, dataStyle, string.Empty, latlons.OuterInnerIdx, false);
                }
                else if (dataStyle.IsPolylineText)
                {
                    // The label text is the value of the first tag whose key matches the style's
                    // K; a way without such a tag gets no text.
                    string labeltext = mapsforgeWay.Tags.FirstOrDefault(t => t.Key == dataStyle.K)?.Value;
                    if (string.IsNullOrEmpty(labeltext)) continue;
                    sideDataSave.AddElement(dataStyle.Draworder, xs, ys, dataStyle, labeltext, null, false);
                }
                else if (dataStyle.IsLabel)
                {
                    string labeltext = mapsforgeWay.Tags.FirstOrDefault(t => t.Key == dataStyle.K)?.Value;
                    if (string.IsNullOrEmpty(labeltext)) continue;
                    if (dataStyle.K == "") continue;
                    // The label is placed at one point from LabelPoint, chosen with the style's
                    // HasAreas flag, and added as a single-point element.
                    Coordinate ci = latlons.LabelPoint(style.HasAreas);
                    CoordinateToPixel(new Coordinate(ci.Latitude, ci.Longitude), out float ctrx, out float ctry);
                    sideDataSave.AddElement(dataStyle.Draworder, new float[] { ctrx }, new float[] { ctry }, dataStyle, labeltext, null, false);
                }
            }
        }
    }
}
