/*
 * Lets a route appear as a map layer. Init stores the mark and map control, then builds a polyline
 * renderer for the track and a waypoint renderer, adding both to RenderObjectsWorld. HitTest first
 * checks relevant waypoints, then the track line, and records the result in a MouseHit on the hit
 * mark. DrawAsync only produces output when printing, and Visible and DrawOrder both depend on
 * those world render objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Navi;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Source {
    /// <summary>
    /// Alternative routes get their own renderer, which is created when needed and removed when the
    /// route has none.
    /// </summary>
    public class RouteLayerVbo : VectorMapSource {
        #region Locals
        private RouteEx                 _routex;
        private MapmarksRendererWorld   _rwpRenderer;
        private PolylineRenderer        _lineRenderer;
        private PolylineRenderer        _lineRendererAlternatives;
        #endregion // Locals

        /// <summary>
        /// The layer's extent is the mark's own bounding box, so HitTest can skip areas that miss
        /// the route.
        /// </summary>
        public override LocationArea Boundingbox => MarkEx.BoundingBox;

        /// <summary>
        /// Renderers are created here, and DrawOrder and HitTest rely on them, so Init must run
        /// first.
        /// </summary>
        public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress = null) {
            _mapControl   = mapControl;
            _reportProgress = reportProgress;

            MarkEx = mark;
            TilePreparer = new TilePreparer();

            (MarkEx.Mark as IMarkStyle).SetDefaultStyle(false);

            // Mark Rendering
            _routex = MarkEx as RouteEx;
            _lineRenderer       = new PolylineRenderer(_mapControl);
            _lineRenderer.ApplyChange(MarkEx,  WhatsChanging.Rendering);

            // Render Track
            RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _lineRenderer);

            // Render MRPs
            _rwpRenderer        = new MapmarksRendererWorld(_mapControl, (mark.Mark.Name) + Wj.SJ0.Q903(22864));
            RenderObjectTools.AddIfNotExists(RenderObjectsWorld, _rwpRenderer);

            RenderWaypoints();

            // Visible is set after both renderers are in RenderObjectsWorld so that it covers both
            // of them; the waypoint renderer's Hidden is then set separately from mark.Hidden.
            Visible = !MarkEx.Hidden;
            _rwpRenderer.Hidden  = mark.Hidden;
            DrawOrder            = 30000;
        }

        public override void Dispose() {
            base.Dispose();
        }

        public override async Task HitTest(object parameter, List<IMarkEx> hits) {
            if(parameter is LocationArea bb) {
                if(!bb.IsIntersecting(Boundingbox))
                    return;
                var wpHits = new List<IMarkEx>();
                // Waypoint hits take priority over line hits. PointIdx is the waypoint's position
                // among the stations only, and IdxLast is the last station index, so three
                // stations give 2.
                if(_rwpRenderer.HitTest(parameter, wpHits)) {
                    var wp = wpHits.Find(r=> (r.Mark as RouteWaypoint)?.IsRelevant == true);
                    if(wp != null) {
                        var stations = _routex.JustStations();
                        wp.MouseHit = new MouseHit {
                            PointIdx = stations.IndexOf(wp.Mark as RouteWaypoint),
                            IdxLast  = stations.Count - 1
                        };
                        hits.Add(wp);
                        hits.Add(MarkEx);
                        return;
                    }
                }

                // The tolerance is a fifth of the query box width; a box 50 wide gives 10. A
                // negative result means no segment was close enough.
                int distanceIdx = ((Segments)MarkEx.Track).HitLine(bb.Center, bb.Width / 5, true);
                if(distanceIdx < 0)
                    return;
                // The navigation result track is used if it has points; otherwise the first stored
                // segment is used.
                var track   = ((Segment)_routex.Navi.ResultTrack);
                if(track == null || track.Count == 0)
                    track = ((List<Segment>)MarkEx.Track)[0];
                track.RecalcTrpIdx2RwpIdx(_routex.JustStations());
                // The index of the next waypoint is stepped back by one so LineIdx names the leg
                // leading to it: next waypoint 3 gives leg 2, and 0 stays 0.
                int lineIdx = track.GetNextRwpIdx(distanceIdx);
                if(lineIdx > 0)
                    lineIdx--;
                MarkEx.MouseHit = new MouseHit {
                    LineIdx = lineIdx,
                    PointIdx = distanceIdx
                };
                hits.Add(MarkEx);
            }
            else if(MapSourceExtensions.IsHit(this, parameter)) {
                hits.Add(MarkEx);
            }
        }

        public override bool Visible {
            get => !RenderObjectTools.GetHidden(RenderObjectsWorld);
            set {
                RenderObjectTools.SetHidden(RenderObjectsWorld, !value);
            }
        }

        public override int DrawOrder {
            // While the mouse is over the line, 15000 is added, so the 30000 set in Init becomes
            // 45000.
            get => base.DrawOrder + (_lineRenderer.IsMouseOver ? 15000 : 0);
            set => base.DrawOrder = value;
        }

        #region RenderRoute
        void RenderAlternatives() {
            if(_routex.HasAlternatives) {
                if(_lineRendererAlternatives == null) {
                    _lineRendererAlternatives = new global::SylaNor.Maps.Scene.PolylineRenderer(_mapControl);
                    // The alternatives renderer is inserted at the main line renderer's index,
                    // which puts it before that renderer in the list.
                    var idx = RenderObjectsWorld.IndexOf(_lineRenderer);
                    RenderObjectsWorld.Insert(idx, _lineRendererAlternatives);
                }
                _lineRendererAlternatives.ApplyChange(_routex.TrackAlternatives, WhatsChanging.Rendering);
            } else {
                if(_lineRendererAlternatives != null) {
                    RenderObjectTools.RemoveDisposableList(RenderObjectsWorld, _lineRendererAlternatives);
                    _lineRendererAlternatives = null;
                }
            }
        }

        protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics) {
            // Screen drawing is left to the render objects, and this path runs only for printing:
            // base drawing, then segment colors, the route, and finally the waypoints.
            if(!graphics.IsPrinting)
                return;
            await base.DrawAsync(cancellationtoken, graphics);
            SegmentColors.Create(MarkEx.Mark, (Segments)MarkEx.Track, false, ref _segmentColors);
            Printing.print_render_element(MarkEx.Mark, MarkEx.Track, _segmentColors, _scene, this, 0, _tile, graphics.ExportParameter);
            _rwpRenderer.Export(_scene, _tile, graphics.ExportParameter);
        }

        void RenderWaypoints() {
            _rwpRenderer.dyF();
            // If HelperX.IsFlagNotSet reports that DontRenderMarkLabel is set, the method returns
            // before adding any waypoint, but only after the earlier call on the renderer has run.
            if(!HelperX.IsFlagNotSet(((IMark)_routex.Mark).Flags, (int) eFlags.DontRenderMarkLabel))
                return;
            _rwpRenderer.KZN(_routex);
            // Only waypoints marked IsRelevant are added, the same ones HitTest can report.
            foreach(var rwp in _routex.RWPs) {
                if(rwp.IsRelevant)
                    _rwpRenderer.AddMark(new RouteWaypointEx(rwp, _routex), false, false);
            }
        }

        async void CreateSegmentColors() {
        }
        #endregion RenderRoute

    }
}
