/*
 * Fetches points of interest from a vector map for a tile area and turns each into a mark. It
 * later matches each point to render styles and hands the icon and label styles to the world
 * renderer. The constructor wires the map, control, renderer and settings. SavePoi needs a render
 * theme from SET_RenderThemeEx, and it needs marks whose Tag holds the Poi set by GetServerPois.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Qmv;
using LanraVia.Tiles;
using OpenTK;
using Style = LanraVia.Qmv.Style;
using LanraVia.Pois;
using Point = OpenTK.Vector3;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source
{
    public partial class QmvPoisLayer : PoisLayer
    {
        private VectorMap _vecMap;

        /// <summary>
        /// The renderer is created once per layer and added to the world render objects only if it
        /// is not already there. The mark's inner mark is cast to MapItem to read its vector map
        /// settings and server and cache flags.
        /// </summary>
        public QmvPoisLayer(VectorMap vm, IMarkEx me, IMapControlQvx1 mapControl)
        {
            _vecMap = vm;
            _mapControl = mapControl;
            _poisRenderer = new MapmarksRendererWorld(mapControl, me.Mark.Name);
            World.RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _poisRenderer); //initial map marks

            MarkEx = me;

            _mapex = me as MapEx;
            _mapItem = me.Mark as MapItem;
            _vmapSettings = (VecmapSettings)_mapItem.Vecmapsettings;
            _levelMin = 2;
            _loadFromServer = _mapItem.UseServer;
            _useCache = _mapItem.UseCache;
        }

        static QmvPoisLayer _this;

        /// <summary>
        /// Keeps the draw order each style had when first seen, so repeated calls add Z to the
        /// original value rather than to an already raised one. For example, base 10 with Z 5 gives
        /// 15, and a later point with Z 3 gives 13, not 18.
        /// </summary>
        private readonly Dictionary<SingleStyle, int> _baseDraworder = new Dictionary<SingleStyle, int>();

        public void SET_RenderThemeEx(RenderThemeEx rt)
        {
            _renderThemeEx = rt;
        }

        protected override string Idmixstring(int levelMin)
        {
            // The cache key is the generic POI prefix with the minimum level appended as text.
            return _cachePoiGeneric + levelMin;
        }
        protected override double Idpvalue(int scenelevel)
        {

            double s = TileLevel.GetTileWidthDegree(scenelevel);

            // The tile width in degrees is multiplied by ten and capped at 45. A width of 1 degree
            // gives 10, and a width of 8 degrees gives 45.
            return Math.Min(45, s * 10);
        }

        protected override async Task<SearchResults> GetServerPois(LocationArea tile1, string needle, int scenelevel, Category cat)
        {
            var s = _vecMap.GetStylePoiFilter(cat, (_mapex.PoiSource as IPoiSource));
            var query = _vecMap.GetPoisInArea(tile1.North, tile1.South, tile1.East, tile1.West, scenelevel, s);
            // Each point keeps its source Poi in Tag, and SavePoi casts it back from there.
            SearchResults sr = new SearchResults() { Marks = query.Select(p => (IMarkEx)new PoiMarkEx(new PoiMark { Name = p.Label, Info = p.Info, Lat = p.Lat, Lon = p.Lon, OriginalId = p.Id, Tag = p })).ToList() };
            return sr;
        }

        protected override int Minlayer(Category cat)
        {
            var st = _vecMap.GetStylePoiFilter(cat, (_mapex.PoiSource as IPoiSource));
            int y = _vecMap.GetPoisMinLayer(st);
            return y;
        }

        protected override void SavePoi(IEnumerable<PoiMark> marks, Category cat, int scenelevel)
        {
            foreach (var p in marks)
            {
                var poi = (LanraVia.Qmv.Poi)p.Tag;

                //FIND MATCHING STYLE FOR POI
                var rs = _renderThemeEx.GetStyleRender(poi);
                // Points with no node styles or an unknown style match are skipped.
                if (!rs.HasNodeStyles || rs.Unknown) continue;

                SingleStyle styleKeySelected = null;
                List<SingleStyle> styleLabels = new List<SingleStyle>();
                List<string> texts = new List<string>();

                foreach (var ki in rs.Styles)
                {
                    // MinZoom is relative to the scene level. For example, Z 14 at scene level 12
                    // gives 2. If MaxZoom falls below it, MaxZoom is set to 32.
                    ki.MinZoom = poi.Z - scenelevel;
                    if (ki.MaxZoom < ki.MinZoom) ki.MaxZoom = 32;
                    // Sets the style's original order plus the point's Z, so a point with higher Z draws above lower ones.
                    int baseOrder;
                    if (!_baseDraworder.TryGetValue(ki, out baseOrder))
                    {
                        baseOrder = ki.Draworder;
                        _baseDraworder[ki] = baseOrder;
                    }
                    ki.Draworder = baseOrder + (int)poi.Z;   //Higher zoom POI - higher draworder  

                    if (ki.IsPoiOk)
                    {
                        // When several styles accept the point, the last one wins.
                        styleKeySelected = ki;
                    }
                    else if (ki.IsLabel)
                    {
                        var label = QmvHelper.GetLabelK(poi, ki.K);
                        if (!string.IsNullOrEmpty(label))
                        {
                            styleLabels.Add(ki);
                            texts.Add(label);
                        }
                    }
                }

                // With no label style that yields text, a non-rendering label style carries the
                // point's own label.
                if (styleLabels.Count == 0)
                {
                    styleLabels.Add(SingleStyle.LabelDontRender);
                    texts.Add(poi.Label);
                }

                if (styleKeySelected != null || styleLabels.Count > 0)
                {
                    var idmap = _vecMap.GetUrlItem(poi);
                    var html =
                        new TagsList(poi.Info).ToInfo(idmap);

                    // The visibility check is skipped for each point here and is requested once
                    // for the whole batch after the loop.
                    _poisRenderer.FZe(styleKeySelected, styleLabels, texts, new Coordinate(poi.Lat, poi.Lon), Point.Zero,
                        _vmapSettings.IconFactor, _vmapSettings.FontFactor, html, cat.Key, checkvisibility: false, poiid: poi.Id);
                }
            }
            _poisRenderer._needVisibleCheck = true;
        }
    }
}
