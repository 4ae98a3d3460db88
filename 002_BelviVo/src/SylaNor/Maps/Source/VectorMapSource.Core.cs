/*
 * Holds the state shared by the partial VectorMapSource: map control, current tiles, scene,
 * settings, projection and calibration fields that the rendering and calibration code read and
 * write. The constructor starts with a plain lat/lon projection and _noproj set. Init then wires
 * the control, progress callback and tile preparer, and for raster marks it derives the zoom
 * limits from the bounding box. ApplyChange swaps the mark and invalidates the preparer so later
 * renders see the change, and Dispose releases the preparer and render objects before raising
 * Disposed. Several lifecycle members are empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using LanraVia.Tiles;
using SylaNor.Maps.World;
using Wj;

namespace SylaNor.Maps.Source
{
    public partial class VectorMapSource : FbB, IDisposable
    {
        /// <summary>
        /// Supplies the viewport size for DrawAsync and the basemap layer through _mainLayer.
        /// </summary>
        protected IMapControlQvx1 _mapControl;

        /// <summary>
        /// Zu rendernder Kartenausschnitt
        /// </summary>
        protected LocationArea _tile;
        /// <summary>
        /// Differs from _tile only for Bitmap-unit tiles, where _tile holds the converted lat/lon
        /// area.
        /// </summary>
        protected LocationArea _tile0;      // the tile the content of the bitmap really represents!

        // progress callback
        protected ReportProgressDelegate _reportProgress;

        protected VecmapSettings _vmapSettings;
        protected Scene.IRenderScene _scene;

        protected ISegmentColors _segmentColors;

        /// <summary>
        /// Compared with the tile level in DrawAsync so that tile preparation runs once per zoom
        /// change.
        /// </summary>
        protected float _currentZoom;
        /// <summary>
        /// Computed in DrawAsync and read when sizing traffic jam labels.
        /// </summary>
        protected double _degPerPixel;

        // old projections (for overview map)
        protected List<LocationArea> _globeTiles;
        /// <summary>
        /// Stays true until InitializeTileSource builds the calibration, and selects the conversion
        /// path in CoordinateToPixel and PixelToCoordinate.
        /// </summary>
        private bool _noproj = true;

        // Optional interpolation of more precise projection mapping between xy and latlon
        private LanraVia.Maps.Projection.CalibrationPointInterpolation _calPointInterpolator;

        public event EventHandler Disposed;
        public string Copyright { get; internal set; }
        public List<string> ModuleIds { get; internal set; }
        public IRenderObject RenderObjectScreen { get; set; }
        public List<IRenderObject> RenderObjectsWorld { get; set; } = new List<IRenderObject>();

        public virtual LocationArea Boundingbox { get; set; }

        /// <summary>
        /// Kartenprojektion
        /// </summary>
        public LanraVia.Maps.Projection.IMapProjection ProjectionMap { get; set; }

        /// <summary>
        /// This map is overlayed on top of the basemap. It doesn't make sense to have more than one basemap.
        /// A basemap has this property false.
        /// </summary>
        protected bool _isOverlay;
        /// <summary>
        /// Recomputed on every RenderTileAsync call.
        /// </summary>
        protected bool _needReproject;

        public Eto.Drawing.Rectangle BitmapSizePixel { get; set; }

        /// <summary>
        /// The getter returns the inverse of the render objects' hidden state and the setter
        /// passes the inverse value on; both negations must change together.
        /// </summary>
        public virtual bool Visible { get => !RenderObjectTools.GetHidden(RenderObjectsWorld); set => RenderObjectTools.SetHidden(RenderObjectsWorld, !value); }
        public virtual int DrawOrder { get; set; }
        public virtual int MinLevel { get; internal set; } = 3;
        public virtual int MaxLevel { get; internal set; } = 18;
        public virtual IMarkEx MarkEx { get; internal set; }
        public string MetaInfo { get; private set; }

        public IRenderTilePreparer TilePreparer { get; set; }

        /// <summary>
        /// Defaults to 512 by 512; its height sets the viewport scale in DrawAsync.
        /// </summary>
        public virtual Eto.Drawing.Size OriginalTilePixelSize { get; protected set; } = new Eto.Drawing.Size(512, 512);

        public virtual string RenderStatistic { get; internal set; }

        /// <summary>
        /// Dereferences _mapControl, so it is usable only after Init has stored the control.
        /// </summary>
        protected FbB _mainLayer => _mapControl.Layer.Basemap;

        public VectorMapSource()
        {
            ProjectionMap = new LanraVia.Maps.Projection.SimpleLatLon();
            _noproj = true;
        }

        /// <summary>
        /// Initialization of MapSource
        /// </summary>
        /// <param name="markex"></param>
        /// <param name="mapControl"></param>
        /// <param name="progressCallback"></param>
        public virtual void Init(IMarkEx markex, IMapControlQvx1 mapControl, ReportProgressDelegate progressCallback)
        {
            _mapControl = mapControl;
            _reportProgress = progressCallback;

            MarkEx = markex;

            TilePreparer = new RenderTilePreparerMultiLayered(this, _mapControl);
            _isOverlay = !MapSourceExtensions.IsBasemap(this);

            // Without a mark, Init stops after wiring, leaving Visible and Boundingbox as they
            // are.
            if (markex == null)
                return;

            Visible = !MarkEx.Hidden;
            Boundingbox = markex.BoundingBox?.Clone();

            // Only raster marks take zoom limits: MinLevel from the bounding box and MaxLevel from
            // the map item.
            if (markex.Datatype != EnumsConsts.eDatatypes.raster)
                return;

            var mapItem = MarkEx.Mark as MapItem;
            this.MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
            MaxLevel = mapItem.MaxZoomLevel;
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Always reports not busy.
        /// </summary>
        public virtual void z19I(out bool busy)
        {
            busy = false;
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual void UpdateRenderStatistic()
        {
        }

        public virtual void ResetRenderStatistic()
        {
        }

        public virtual Task HitTest(object sender, List<IMarkEx> marks)
        {
            return Task.CompletedTask;
        }

        public virtual bool Contains(IMarkEx markEx)
        {
            // Compares against the mark currently held by this source.
            return markEx.IsSame(this.MarkEx);
        }

        public virtual void ApplyChange(IMarkEx m, WhatsChanging whatsChanging)
        {
            // A value change replaces only the Mark inside the existing MarkEx; any other change
            // replaces the whole MarkEx.
            if (whatsChanging == WhatsChanging.Value)
                this.MarkEx.Mark = (IMark)m.Mark;
            else
                this.MarkEx = m;

            Visible = !m.Hidden;
            // Dropping the cached segment colours keeps those of the previous mark from being
            // reused.
            this._segmentColors = null;
            TilePreparer?.Invalidate();
        }

        public virtual void Dispose()
        {
            // Resources are released before Disposed is raised with this source as sender and null
            // event args.
            TilePreparer.Dispose();
            RenderObjectScreen?.Dispose();
            RenderObjectTools.DisposeList(RenderObjectsWorld);
            Disposed?.Invoke(this, null);
        }
    }
}
