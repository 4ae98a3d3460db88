/*
 * Draws weather icons on a vector map layer: for each tile level key not yet cached, it asks
 * OpenWeather about one random point near the tile centre and adds the first returned mark to the
 * icon renderer. The cache records every level key already searched. An hourly timer, restarted in
 * Init and after Transformation2Bitmap, empties the icons and the cache and refreshes tiles so
 * that searches run again.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Portal.Weather;
using SylaNor.Maps.Scene;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{

    public class WeatherIconsLayer : VectorMapSource
    {
        Random _rnd;
        ObjectCache<string, bool> _iconCache;
        Timer _autorefreshTimer;
        SylaNor.Maps.World.MapmarksRendererWorld _iconsRenderer;

        public override LocationArea Boundingbox => (_mainLayer as LanraVia.Rendering.IMapLayerWorld)?.Boundingbox;

        public override void Init(IMarkEx key, IMapControlQvx1 mapview, ReportProgressDelegate callback)
        {
            _iconsRenderer = new SylaNor.Maps.World.MapmarksRendererWorld(mapview, key.Mark.Name);
            SylaNor.Maps.World.RenderObjectTools.AddIfNotExists(this.RenderObjectsWorld, this._iconsRenderer);
            base.DrawOrder = 1001;
            _iconCache = new ObjectCache<string, bool>();
            _rnd = new Random();
            // Must run after _iconsRenderer and _iconCache are created, because it clears both.
            begin_autorefreshTimer();
            base.Init(key, mapview, callback);
        }

        public override void Dispose()
        {
            base.Dispose();
            _iconsRenderer.Clear();
            _iconCache.Clear();
            _autorefreshTimer.Dispose();
        }

        protected override void Transformation2Bitmap()
        {
            base.Transformation2Bitmap();
            begin_autorefreshTimer();
        }

        private void begin_autorefreshTimer()
        {
            _iconsRenderer.Clear();
            _iconCache.Clear();

            int ms = 1000 * 60 * 60; // 1 hour

            // Disposing the old timer first means a restart never leaves two hourly timers
            // running.
            _autorefreshTimer?.Dispose();
            // The first tick comes one hour after the start, then one every hour after that.
            _autorefreshTimer = new Timer(OnRefreshTimerTick, null, ms, ms);
        }

        private void OnRefreshTimerTick(object e)
        {
            _iconsRenderer.Clear();
            _iconCache.Clear();
            TilePreparer.Refresh();
        }

        protected override async Task DrawAsync(CancellationToken cancellationtoken, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics)
        {
            await base.DrawAsync(cancellationtoken, graphics);

            string levelKey = (string)_tile.LevelKey;
            if (_iconCache.ContainsKey(levelKey))
            {
                return;
            }

            // With a tile width of 0.9, spread is 0.3, and each coordinate moves from the centre
            // by an amount in [-0.15, 0.15), since NextDouble returns a value in [0, 1).
            double spread = _tile.Width / 3.0;
            double latitude = _tile.Center.Latitude + spread * (_rnd.NextDouble() - 0.5);
            double longitude = _tile.Center.Longitude + spread * (_rnd.NextDouble() - 0.5);

            SearchJob job = new SearchJob(eSearchWhere.World)
            {
                Center = new Coordinate(latitude, longitude)
            };
            SearchResults results = await OpenWeather.Instance().Search(job);
            if (results.HasResult)
            {
                _iconsRenderer.AddMark(results.Marks.FirstOrDefault(), false, true);
            }
            // The key is marked even when the search found nothing, so that tile is not searched
            // again until the next clear.
            _iconCache.AddItem(levelKey, true);
        }

    }
}
