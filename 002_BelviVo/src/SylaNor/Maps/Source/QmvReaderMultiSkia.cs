/*
 * Merges several vector map children into one map source that draws through Skia. Adding or
 * removing a child rebuilds the render object list and clears both caches. Init must run before
 * drawing, because it creates the tile cache. For each tile, DrawAsync looks up a rendered image
 * by the tile's level key. On a miss, GetImageTileFromWeb feeds the raster tiles and lines of
 * every shown child into one SkiaRenderer and caches the finished image. Each child's POI layer
 * then draws on top. Lines reduced for the current scale are shared through a way cache keyed by
 * line Id and child position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SkiaSharp;

namespace SylaNor.Maps.Source;

public class QmvReaderMultiSkia : VectorMapSource,IQmvReader
{
    /// <summary>
    /// The order of this list matters: the first child supplies the background colour, and each
    /// child's index is part of the way cache key.
    /// </summary>
    private List<QmvReaderChild> _allQmv;
    /// <summary>
    /// StyleId of the style found to carry the land tag in overlay mode. It starts at 0; once it is
    /// set, overlay drawing skips lines with that StyleId before looking at their styles.
    /// </summary>
    private int _idLandPolygons;
    private ObjectCache<long, LanraVia.Qmv.Line> _wayCache;
    private ObjectCache<string, QmvImageTile> _tileCache;
    public QmvReaderMultiSkia()
    { 
      
        _allQmv = new List<QmvReaderChild>();
        // The way cache is made here with room for 100000 lines. The tile cache waits for Init,
        // because its name comes from the map control.
        _wayCache = new ObjectCache<long, LanraVia.Qmv.Line>(100000,"QmvReaderMulti");
            
    }

    public override void Init(IMarkEx mark, IMapControlQvx1 mapcontrol, ReportProgressDelegate reportprogress)
    {
        base.Init(mark, mapcontrol, reportprogress);

        // Holds up to 1000 rendered images, named after the map control's hash code.
        _tileCache = new LanraVia.ObjectCache<string, QmvImageTile>(1000, mapcontrol.GetHashCode().ToString());

        Visible = true;

        Boundingbox = LanraVia.Maps.Projection.WebMercator.World;
        ProjectionMap = LanraVia.Maps.Projection.WebMercator.World;
        ProjectionMap.Id = ToString();
    }

    public override void Dispose()
    {
        base.Dispose();
        // After the first call the list is null, so a repeated Dispose returns here.
        if (_allQmv == null) return;
        foreach (var qmv in _allQmv)
        {
            qmv.Dispose();
        }
        _allQmv = null;
    }
    /// <summary>
    /// Each read writes every child's VecMap into its MapEx before returning the list, so this
    /// getter has a side effect.
    /// </summary>
    public List<IMarkEx> AllQmvAsMarkEx
    {
        get
        {
            var list = new List<IMarkEx>();
            foreach (var qmv in _allQmv)
            { 
                ((MapEx)qmv.MarkEx).VectorMap = qmv.VecMap;
                list.Add(qmv.MarkEx);
            }

            return list;
        }
    }
    /// <summary>
    /// The files of the vector maps it holds, separated by semicolons.
    /// </summary>
    public string Path => string.Join(";", _allQmv.Select(q => (q.MarkEx.Mark as MapItem)?.Url));

    /// <summary>
    /// A new MapEx is built on each read; its Name is the semicolon-joined Path.
    /// </summary>
    public override IMarkEx MarkEx => new MapEx(new MapItem { Name = Path, Calibration = new CalibrationInfo { DontNeedThis = true } }, (ViewModel)null);

    public int Count => _allQmv.Count;

    public void Add(QmvReaderChild child)
    {
            
        // Bp9 is called on the child before it joins the list and the render objects are rebuilt.
        child.Bp9();
        _allQmv.Add(child);
        OnMultiVecmapChanged();
    }

    public void Remove(IMarkEx map)
    {
        // Only the first child matching the map is disposed and removed.
        var found = _allQmv.Find(q => q.MarkEx.IsSame(map));
        if (found == null) return;
        found.Dispose();
        _allQmv.Remove(found);
        OnMultiVecmapChanged();
    }

    private void OnMultiVecmapChanged()
    {
        // Rebuilt from all children, hidden ones included; then both caches are cleared and a
        // mesh-dirty render loop is requested.
        RenderObjectsWorld = _allQmv.Select(x => x.RenderObject).ToList();
        NeedReproject(true);
        _mapControl.RequestRenderLoop(eRenderLoopFlags.MeshDirty);
    }

    /// <summary>
    /// Children are hit-tested one after another. An exception ends the loop and is swallowed, so
    /// hits from earlier children stay in the list and later children are skipped.
    /// </summary>
    public async override Task HitTest(object parameter, List<IMarkEx> hits)
    {
        try
        {
            foreach (var qmv in _allQmv)
            {
                await qmv.HitTest(parameter, hits);
            }
        }
        catch (Exception)
        {
        }
    }

    public override bool Contains(IMarkEx map)
    {
        foreach (var qmv in _allQmv)
        {
            if (qmv.Contains(map)) return true;
        }
        return false;
    }

    public override void ApplyChange(IMarkEx map, WhatsChanging how)
    {
        // DatabaseItemChanged takes the draw order from the map's layer. Every change is passed on
        // to the matching children. Content and VisibleChanged clear both caches, RedrawToggle
        // clears only the image cache, and other kinds clear neither. Prepared bitmaps are cleared
        // whenever a TilePreparer exists.
        if (how == WhatsChanging.DatabaseItemChanged)
        {
            DrawOrder = map.Mark.Layer;
        }
        foreach (var child in _allQmv)
        {
            if (child.MarkEx.IsSame(map)) child.ApplyChange(map, how);
        }
        if (how == WhatsChanging.Content || how == WhatsChanging.VisibleChanged)
        {
            NeedReproject(true);
        }
        else if (how == WhatsChanging.RedrawToggle)
        {
            _tileCache.Clear();
        }
        TilePreparer?.ClearBitmaps();
    }

    public override void ResetRenderStatistic()
    {
        RenderStatistic = "";
    }
    public override void UpdateRenderStatistic()
    {
        var cachedFeature = QvxApp.Settings.Maps.QmvExpertEditMode;
        // The statistic is only refreshed in expert edit mode; otherwise the previous text stays.
        if (cachedFeature)
        { 
            var poiCount = _allQmv.Sum(q => q.PoisLayer._poisRenderer.Count);
            var textureCount = _allQmv.Sum(q => q.PoisLayer._poisRenderer.CountTexturesForRender);
            RenderStatistic = $"Ways {_wayCache.Count.FormatInt1000()} , locations {poiCount.FormatInt1000()} , tiles {textureCount.FormatInt1000()}";
        }
    }
    private void NeedReproject(bool redraw)
    {
        // Cached ways are always dropped, since their reduced points depend on the scale. Rendered
        // images are dropped only when redraw is true.
        _wayCache.Clear();
        if (redraw)
        {
            _tileCache.Clear();
        }
    }
    /// <summary>
    /// An empty list gives false.
    /// </summary>
    public override bool Visible => _allQmv.Any(q => q.Visible);

    protected override void Transformation2Bitmap()
    {
        base.Transformation2Bitmap();
        // A new transformation only forces the ways to be reduced again; cached images are kept.
        NeedReproject(false);

    }

    public override Eto.Drawing.Size OriginalTilePixelSize
    {

        get
        {
            // The height follows the first globe tile's Height/Width ratio. For example, Height
            // 0.5 and Width 1 give 512 by 256.
            var area = _globeTiles.First();
            var deg_per_meter = area.Height / area.Width;
            var tileSize = 512;
            var tileHeight = (int)(tileSize * deg_per_meter);
            return new Eto.Drawing.Size(tileSize, tileHeight);
        }
    }

        
    protected override async Task DrawAsync(CancellationToken cancellationtoken,
        IGraphicsRendererImg32 graphics)
    {
        await base.DrawAsync(cancellationtoken, graphics);
        if (cancellationtoken.IsCancellationRequested) return;
        // Overlays set the reprojection flag on every draw.
        if (_isOverlay)
        {
            _needReproject = true;
        }

        var key = _tile.LevelKey;
        if (!_tileCache.ContainsKey(key))
        {
            var image = await GetImageTileFromWeb(_tile, graphics.Width, graphics.Height, cancellationtoken);
            // A null image, as returned on cancellation, is not cached, so the next draw tries
            // again.
            if (image != null)
            {
                _tileCache.AddItem(key, image);
            }
        }

        if (_tileCache.TryGetValue(key, out var cached))
        {
            RenderImageTileFromCache(cached);
        }

        // POIs are drawn on every call and are not cached; hidden children are skipped.
        foreach (var qmv in _allQmv)
        {
            if (qmv.MarkEx.Hidden) continue;
            await qmv.PoisLayer.AvewithListtiles(_tile, cancellationtoken, graphics, _scene);
        }
    }

    private void RenderImageTileFromCache(QmvImageTile image)
    {
        _scene.AddImage(1, 0, 0, image.Image.Height, image.Image.Width, image.Image, true);
    }

    private async Task<QmvImageTile> GetImageTileFromWeb(LocationArea webtile, int width, int height,
        CancellationToken cancellationtoken)
    {
        // The tile's north-west and south-east corners in pixels; the renderer maps this rectangle
        // onto width by height.
        CoordinateToPixel(new Coordinate(webtile.North, webtile.West), out var upperx, out var uppery);
        CoordinateToPixel(new Coordinate(webtile.South, webtile.East), out var lowerx, out var lowery);

        var renderer = new SkiaRenderer(upperx, uppery, lowerx - upperx, lowery - uppery, width, height);
        foreach (var qmv in _allQmv)
        {
            if (qmv.MarkEx.Hidden) continue;
            if (qmv.VecMap == null) continue;

            // The background comes only from the first child in the list, and only when that child
            // is shown and has a map.
            if (qmv == _allQmv.First())
            {
                var backgr = qmv.RenderThemeEx.BackColor;
                // Overlays, and themes without a back colour, get 0.
                if (backgr.HasValue && !_isOverlay)
                {
                    renderer.SetBackColor(backgr.Value);
                }
                else
                {
                    renderer.SetBackColor(0);
                }
            }

            var vecmapSettings = qmv.VecmapSettings;
            renderer.Setup(_tile.Level, vecmapSettings);
            var zoom = _currentZoom + vecmapSettings.ZoomOffset;
            // The negated test also replaces NaN. For example, current zoom 0.4 with offset 0
            // becomes 1.
            if (!(zoom >= 1f))
            {
                zoom = 1f;
            }

            if (vecmapSettings.RenderTiles && qmv.VecMap.HasTiles)
            {
                foreach (var tile in qmv.VecMap.GetTilesIntersectingArea(webtile.North, webtile.South, webtile.East,
                             webtile.West, zoom, true))
                {
                    DrawTile(tile, qmv, zoom, renderer);
                    // Returning null on cancellation leaves nothing cached for this key.
                    if (cancellationtoken.IsCancellationRequested) return null;
                }
            }

            if (vecmapSettings.RenderAreas || vecmapSettings.RenderRoads)
            {
                // Surface styles are drawn only while the Surface POI category is visible.
                var renderSurfaces = vecmapSettings.VisiblePoiCategories.Contains(PoiGroup.Surface.ToString());
                foreach (var il in qmv.VecMap.GetLinesInArea(webtile.North, webtile.South, webtile.East, webtile.West,
                             zoom, false, null, true))
                {
                    DrawLine(il, qmv, zoom, renderer, renderSurfaces, vecmapSettings.RenderAreas, vecmapSettings.RenderRoads);
                    if (cancellationtoken.IsCancellationRequested) return null;
                }
            }
        }

        var graphics = new GraphicsRendererImg32OpenCv(width, height, 8, true);
        graphics.NeedBackground = this.IsBasemap();
        // The render runs with CancellationToken.None, so once all geometry is collected it runs
        // to completion.
        await renderer.RenderAsync(graphics, CancellationToken.None);
        // The pixel bounds are stored with the image.
        var result = new QmvImageTile { Left = upperx, Top = uppery, Right = lowerx, Bottom = lowery, Image = graphics.Image };
        return result;
    }

    private void DrawTile(LanraVia.Qmv.Tile tile, QmvReaderChild qmv, float zoom, IRenderScene scene)
    {
        var style = (Style)qmv.RenderThemeEx.GetStyleRender(tile);
        if (!style.HasTileStyles) return;
        // Only styles whose tag-key holds tag-value draw raster tiles.
        if ((string)style.Tags.GetValue("tag-key") != "tag-value") return;
        foreach (var single in style.Styles)
        {
            if (!HelperX.IsBetween(zoom, single.MinZoom, single.MaxZoom)) continue;
            if (!single.IsTile) continue;
            // Tile corners are converted by _mainLayer, not by this source's own
            // CoordinateToPixel.
            _mainLayer.CoordinateToPixel(new Coordinate(tile.Top, tile.Left), out var left, out var top);
            _mainLayer.CoordinateToPixel(new Coordinate(tile.Bottom, tile.Right), out var right, out var bottom);
            var image = new Wj.ABj((byte[])tile.Bitmap, tile.OverzoomRect);
            scene.AddImage(single.Draworder, left, top, bottom, right, image, false);
        }
    }

    private void DrawLine(LanraVia.Qmv.Line line, QmvReaderChild qmv, float zoom, IRenderScene scene, bool renderSurfaces,
        bool renderAreas, bool renderRoads)
    {
        // Ways are cached by Id and child position, already reduced for the current
        // _degPerPixel. The cache is cleared whenever a reprojection is needed, because the
        // reduction depends on that scale.
        var cacheKey = line.Id * _allQmv.Count + _allQmv.IndexOf(qmv);
        if (_wayCache.ContainsKey(cacheKey))
        {
            line = _wayCache[cacheKey];
        }
        else
        {
            // The full line is fetched by Id and reduced in place, with _degPerPixel as the
            // tolerance on both axes.
            line = qmv.VecMap?.GetLineById(line.Id);
            if (line == null) return;
            var factor = 1f;
            line.LatLons.Reduce(_degPerPixel * factor, _degPerPixel * factor, out _);
            // Lines with Id 0 or 1 or below are reduced again on every draw instead of being
            // cached.
            if (line.Id > 1)
            {
                _wayCache.AddItem(cacheKey, line);
            }
        }

        var style = (Style)qmv.RenderThemeEx.GetStyleRender(line);
        if (!style.HasWayStyles) return;
        // Unknown styles are drawn only when the setting allows it.
        if (style.Unknown && !QvxApp.Settings.Maps.QmvRenderUmknown) return;

        var visible = false;
        foreach (var single in style.Styles)
        {
            if (HelperX.IsBetween(zoom, single.MinZoom, single.MaxZoom))
            {
                visible = true;
            }
        }
        // Returning here when no style covers the zoom avoids projecting the points at all.
        if (!visible) return;

        // The points are projected once and shared by every style of the line.
        ToXY(line.LatLons, out var points, out var extents);
        foreach (var single in style.Styles)
        {
            if (!HelperX.IsBetween(zoom, single.MinZoom, single.MaxZoom)) continue;
            if (single.IsSurface && !renderSurfaces) continue;
            if (_isOverlay)
            {
                if (single.IsFilledArea && !qmv.RenderThemeEx.OverlayRenderAreas &&
                    !qmv.VecmapSettings.RenderAreasWhenOverlay) continue;
                if (line.StyleId == _idLandPolygons) continue;
                // The first land-tagged style seen in overlay mode records its StyleId and is
                // skipped; later lines with that StyleId are skipped earlier, at the check above.
                if (style.Tags.Contains(new[] { "land-tag" }))
                {
                    _idLandPolygons = line.StyleId;
                    continue;
                }
            }

            if (single.IsLine)
            {
                if (!renderRoads) continue;
                scene.AddElement(single.Draworder, points, extents, single, null, line.LatLons.OuterInnerIdx, false);
            }
            else if (single.IsArea)
            {
                if (!renderAreas) continue;
                // Outlines of unfilled areas go one draw order above the fill, so Draworder 10
                // becomes 11.
                var offset = !single.IsFilledArea ? 1 : 0;
                scene.AddElement(single.Draworder + offset, points, extents, single, null, line.LatLons.OuterInnerIdx, false);
            }
            else if (single.IsPoi)
            {
                // POI styles add no geometry; they pass the StyleId to the child's KpQ.
                qmv.KpQ(line.StyleId);
            }
            else if (single.IsLabel || single.IsPolylineText)
            {
                // Labels come from the line through the style's K; empty labels are skipped, and
                // no outer/inner index is passed.
                var label = QmvHelper.GetLabelK(line, single.K);
                if (string.IsNullOrEmpty(label)) continue;
                scene.AddElement(single.Draworder, points, extents, single, label, null, false);
            }
        }
    }
}
