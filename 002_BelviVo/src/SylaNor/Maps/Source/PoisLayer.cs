/*
 * Loads points of interest for the visible categories, tile by tile, and hands them to a renderer
 * in the map scene. Init and ApplyChange read the map item's settings, which decide the minimum
 * level, whether a tile cache is read and written, and whether a server is asked. On each
 * non-printing draw, AvewithListtiles builds one key per category and tile and records it in the
 * job cache so the pair is fetched once. It then reads the marks from the tile cache or the server
 * and passes them to SavePoi. Changes to the theme or to the visible categories clear the renderer
 * or the job entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using BelviVo;
using BelviVo.Renderthemes;
using SylaNor.Maps.Export;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source
{
    public partial class PoisLayer : VectorMapSource

    {
        protected internal MapmarksRendererWorld _poisRenderer;
        protected ViewModel _cache;
        /// <summary>
        /// Keys are the category and tile strings built in AvewithListtiles; a present key means
        /// the pair was already requested.
        /// </summary>
        protected ObjectCache<string, bool> _jobCache = new ObjectCache<string, bool>();
        protected MapItem _mapItem;
        protected MapEx _mapex;
        protected RenderThemeEx _renderThemeEx;
        protected int _levelMin;
        protected bool _useCache;
        protected bool _loadFromServer;
        /// <summary>
        /// Categories of the last drawing pass, compared in ApplyChange against the newly visible
        /// ones to find the categories that were hidden.
        /// </summary>
        private List<Category> _currentsCats;
        /// <summary>
        /// Per-category result of Minlayer, computed once per key and kept for the life of the
        /// layer.
        /// </summary>
        private Dictionary<string, int> _catMinLayer = new Dictionary<string, int>();

        public override void Init(IMarkEx markex, IMapControlQvx1 pterm, ReportProgressDelegate progressInform)
        {
            _poisRenderer = new MapmarksRendererWorld(pterm, (string) markex.Mark.Name);

            RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _poisRenderer);

            markex.Mark.Layer = 70000;

            _mapItem = markex.Mark as MapItem;

            _mapex = markex as MapEx;

            _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);

            _vmapSettings = (VecmapSettings) _mapItem.Vecmapsettings;
            // The "offlinepois" test comes first, so a URL with both substrings gives 12; a
            // ".mbtiles" URL gives 1, and any other gives 0.
            _levelMin = _mapItem.Url.ContainsCaseInvariant("offlinepois")
                ? 12
                : _mapItem.Url.ContainsCaseInvariant(".mbtiles") ? 1 : 0;

            _loadFromServer = _mapItem.UseServer;
            _useCache = _mapItem.UseCache;

            _cache = _useCache ? QvxApp.DatabaseFactory.GetTileCache(_mapItem) : null;


            ((MapEx) markex).PoiSource = PoiManager.Create(_mapItem, _renderThemeEx, null);
            base.Init(markex, pterm, progressInform);
        }


        public override void ApplyChange(IMarkEx markex, WhatsChanging what)
        {
            // Settings are re-read on every change, whatever its kind, before the switch acts on
            // it.
            MarkEx = markex;

            _mapex = markex as MapEx;

            _mapItem = markex.Mark as MapItem;

            _vmapSettings = _mapItem.Vecmapsettings;

            _loadFromServer = _mapItem.UseServer;

            _useCache = _mapItem.UseCache;
            _cache = _useCache ? QvxApp.DatabaseFactory.GetTileCache(_mapItem) : null;

            switch (what)
            {
                case WhatsChanging.RendererXml:

                    // Clearing both the drawn marks and the job keys makes the next draw request
                    // every tile again under the new theme.
                    _poisRenderer.Clear();
                    _jobCache?.Clear();

                    // The theme is rebuilt, and given to the POI source, only when its name
                    // differs from the configured one.
                    if (_renderThemeEx?.Name != _mapItem.Vecmapsettings.RenderTheme)
                    {
                        _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);

                        ((MapEx)markex).PoiSource.RenderthemeEx = _renderThemeEx;
                    }

                    break;
                case WhatsChanging.Cats:

                    var visibleCats = _mapex.VisiblePoiCategories;

                    // _currentsCats is null until the first draw, so on that first change nothing
                    // is removed.
                    foreach (var cat in _currentsCats ?? new List<Category>())
                    {
                        if (visibleCats.Find(c => c.Key == cat.Key) != null) continue;

                        // For each category that is no longer visible, its marks go from the
                        // renderer and its job keys are dropped, so showing it again reloads it.
                        _poisRenderer.lZo(cat.Key);

                        foreach (var lastlevelid in _jobCache.Where(j => j.Key.Contains(cat.Key)))
                        {
                            _jobCache.RemoveItem(lastlevelid.Key);
                        }
                    }
                    break;
            }

            base.ApplyChange(markex, what);
        }

        public override void Dispose()
        {
            base.Dispose();

            _jobCache?.Dispose();
            _cache?.Dispose();
        }


        public override async Task HitTest(object parameter, List<IMarkEx> hits)
        {
            _poisRenderer.HitTest(parameter, hits);
        }

        /// <summary>
        /// Throws in this class, so a layer that loads from the server needs a derived class that
        /// overrides it.
        /// </summary>
        protected virtual async Task<SearchResults> GetServerPois(LocationArea locationArea, string key, int levelId,
            Category category)
        {
            throw new Exception(Ohmr.S(20962));
        }

        /// <summary>
        /// Gives every category the layer-wide minimum level; derived classes can raise it per
        /// category.
        /// </summary>
        protected virtual int Minlayer(Category cat)
        {
            return _levelMin;
        }

        /// <summary>
        /// Gives an empty suffix for every level, so the tile keys hold only the category and the
        /// tile.
        /// </summary>
        protected virtual string Idmixstring(int level)
        {
            return "";
        }


        /// <summary>
        /// Throws here, so every non-printing draw that gets past the level checks needs an
        /// override.
        /// </summary>
        protected virtual void SavePoi(IEnumerable<PoiMark> pois, Category category, int idlayer)
        {
            throw new Exception(Ohmr.S(20962));
        }


        protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.DrawAsync(cancellationtoken, graphics);

            // A printing draw exports what the renderer holds and loads nothing new.
            if (graphics.IsPrinting)
            {
                _poisRenderer.Export(_scene, _tile, graphics.ExportParameter);
            }
            else if (!cancellationtoken.IsCancellationRequested)
            {
                await AvewithListtiles(_tile, cancellationtoken, graphics, _scene);
            }
        }


        internal async Task AvewithListtiles(LocationArea scenetile, CancellationToken cancellationtoken,
            IGraphicsRendererImg32 graphics, IRenderScene scene)
        {
            // Repeats the printing check so a direct call to this internal method exports too.
            if (graphics.IsPrinting)
            {
                _poisRenderer.Export(scene, _tile, graphics.ExportParameter);
                return;
            }

            // Example: scene level 14 with a POI zoom offset of -2 gives 12; with a minimum of 12
            // the renderer stays active, but at level 11 it is suspended and nothing loads.
            var currentsLevelid = scenetile.Level + _mapItem.Vecmapsettings.ZoomOffsetPois;
            _poisRenderer.Suspended = currentsLevelid < _levelMin;

            if (_poisRenderer.Suspended) return;

            List<LocationArea> currentsTiles = scenetile.GetTilesAtSize(Idpvalue(scenetile.Level));

            string mixIdString = Idmixstring(scenetile.Level);

            _currentsCats = _mapex.VisiblePoiCategories;

            foreach (var cat in _currentsCats)
            {

                int currentnextlevel;

                if (!_catMinLayer.TryGetValue(cat.Key, out currentnextlevel))
                {
                    currentnextlevel = Minlayer(cat);
                    _catMinLayer.Add(cat.Key, currentnextlevel);
                }


                // Categories whose own minimum is above the current level are skipped, while the
                // others still load.
                if (currentsLevelid < currentnextlevel) continue;

                foreach (var tile in currentsTiles)
                {
                    string status = $"{cat.Key}{"_"}{tile.ToStringNWS}{mixIdString}";

                    if (_jobCache != null)
                    {
                        // The entry is added before any loading, so a tile and category pair is
                        // requested only once per job cache. It is removed again if the server
                        // returns an error.
                        if (_jobCache.ContainsKey(status)) continue;

                        _jobCache.AddItem(status, true);
                    }

                    IEnumerable<PoiMark> hitsmark = null;

                    if (_useCache)
                    {
                        // A cache miss can leave hitsmark null or empty; either way the server
                        // branch below sees no first mark.
                        hitsmark = _cache?.GetPoiMarks(status);
                    }

                    if (_loadFromServer)
                    {
                        var existokfirstTile = hitsmark?.FirstOrDefault();

                        if (existokfirstTile == null)
                        {
                            // search server
                            var result = await GetServerPois(tile, status, currentsLevelid, cat);

                            // A server error ends the whole pass. The remaining tiles and
                            // categories wait for the next render, and this tile's job entry is
                            // removed so it is requested again.
                            if (result.HasError)
                            {
                                _jobCache?.RemoveItem(status);
                                return;
                            }

                            // Server marks replace whatever the cache returned for this key.
                            hitsmark = result.Marks.Select(m => m.Mark as PoiMark);

                            if (_useCache)
                            {
                                string key;


                                // The first string of a tuple tag becomes the tile key on every
                                // mark; any other tag leaves the key null.
                                if (result.Tag is Tuple<string, string> keys) key = keys.Item1;
                                else key = null;

                                foreach (var poi in hitsmark)
                                {
                                    poi.TileKey = key;
                                    poi.IdCat = 1;
                                }

                                var savecount = _cache.SavePoiMarks(hitsmark);

                                // When nothing was stored, one mark with an empty name, Flags of
                                // int.MinValue and the tile key is saved in place of the results.
                                if (savecount == 0)
                                {
                                    _cache.SavePoiMarks(new List<PoiMark>()
                                    {
                                        new PoiMark
                                        {
                                            Name = "",
                                            Flags = int.MinValue,
                                            OriginalId = DateTime.Now.Ticks,
                                            IdCat = 1,
                                            TileKey = key,
                                        }
                                    });
                                }
                                else if (savecount < hitsmark.Count())
                                {
                                    // When only some marks were stored, only those whose Id is
                                    // above zero are passed on.
                                    hitsmark = hitsmark.Where(p => p.Id > 0);
                                }
                            }
                        }
                    }

                    // Cancellation is checked after loading but before handing marks on, so a
                    // cancelled pass loads this tile but does not pass it on.
                    if (cancellationtoken.IsCancellationRequested) return;

                    // The POI zoom offset is passed as the layer id, not the computed level;
                    // hitsmark is still null here if neither the cache nor the server gave marks.
                    SavePoi(hitsmark, cat, _vmapSettings.ZoomOffsetPois);
                }
            }
        }
    }
}
