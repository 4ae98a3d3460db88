/*
 * Draws waypoint marks on the world map through a MapmarksRendererWorld that Init creates and
 * registers in RenderObjectsWorld. Contains, ApplyChange and HitTest all forward to that renderer,
 * so Init must run before any of them. DrawAsync does nothing unless the graphics target is
 * printing.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using LanraVia;
using LanraVia.Db;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SkiaSharp;
using ITile = SylaNor.Maps.World.ITile;

namespace SylaNor.Maps.Source
{
    public class WaypointsLayerWorld : VectorMapSource
    {
        internal MapmarksRendererWorld MapmarksRenderer;

        protected string _name;
        /// <summary>
        /// Default style that is passed to the base Init. Only the named constructor sets it, so it
        /// stays null with the parameterless constructor.
        /// </summary>
        protected IMarkEx _dummy;

        public WaypointsLayerWorld()
        {
        }

        public WaypointsLayerWorld(string name)
        {
            _name = name;
            _dummy = new WaypointEx(new Waypoint(), null);
            base.DrawOrder = 150000;
        }

        public override void Init(IMarkEx defaultStyle, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
            // The caller's defaultStyle is ignored, and the layer's own _dummy style is used
            // instead.
            base.Init(_dummy, mapControl, reportProgress);
            MapmarksRenderer = new MapmarksRendererWorld(_mapControl, _name);
            // The renderer is added only if RenderObjectsWorld does not already hold it.
            RenderObjectTools.AddIfNotExists(RenderObjectsWorld, MapmarksRenderer);
        }

        // {====================================================================
        public override bool Contains(IMarkEx or)
        {
            return MapmarksRenderer.aZq(or);
        }


        public override void ApplyChange(IMarkEx m, WhatsChanging flags)
        {
            MapmarksRenderer.ApplyChange(m, flags);
            // Asking for a render loop after the renderer updates the mark makes the change show
            // up on the map.
            _mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
        }


#pragma warning disable 1998
        // {====================================================================
        public override async Task HitTest(object parameter, List<IMarkEx> hits)
        {
            MapmarksRenderer.HitTest(parameter, hits);
        }

        protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            if (graphics.IsPrinting)
            {
                await base.DrawAsync(cancellationtoken, graphics);
                // Export runs after the base drawing and uses the current scene and tile with the
                // printer's export parameter.
                MapmarksRenderer.Export(_scene, _tile, graphics.ExportParameter);
            }
        }
    }
}
