/*
 * Adapts a world-view map control to the IMapControlQvm3 interface by forwarding properties and
 * commands to the wrapped IMapControlQvx1 and turning marks and selections into map layers or
 * point sets. AddSelection is the main entry point. It activates sources through MapSourceFactory,
 * sorts each item by datatype into point marks, new layer objects or map sources, and recurses
 * into categories and parent selections. It then removes shapes already shown before adding the
 * new ones. RemoveSelection splits mixed selections by datatype and removes points, maps or layers
 * accordingly, while FindShape is the shared lookup for presence checks, updates and removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.MapHelpers;
using BelviVo;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace SylaNor.Maps
{
   /// <summary>
   /// implementing IMap using WorldControl
   /// it's a link between them
   /// </summary>
   public partial class WorldMapControl : IMapControlQvm3
   {
      /// <summary>
      /// The wrapped control, set once in the constructor, through which every forwarding member
      /// and layer operation goes.
      /// </summary>
      private IMapControlQvx1 _mapControlQvx1;

      public WorldMapControl(IMapControlQvx1 mapControl)
      {
         _mapControlQvx1 = mapControl;
      }

      public event MapHeadingChangedDelegate OnMapHeadingChanged;
      public event MapCenterChangedDelegate OnMapCenterChanged;
      public event MapClickedDelegate OnMapClicked;
      public event MarkClickedDelegate OnMarkClicked;

      /// <summary>
      /// Arguments are read by position: SetWorldmode expects a bool in args[0] and
      /// ScrollCursorIntoView an IMarkEx in args[0]. Unrecognized commands return null.
      /// </summary>
      public object PerformCommand(Commands command, params object[] args)
      {
         switch (command)
         {
            case Commands.SetWorldmode:
               // Goes through the Worldmode property, mapping true to World and false to Off.
               Worldmode = (bool)args[0] ? Worldmodes.World : Worldmodes.Off;
               return null;
            case Commands.IsWorldmode:
               return _mapControlQvx1.Worldmode == Worldmodes.World;
            case Commands.GetMapForm:
               return _mapControlQvx1;
            case Commands.HasBaseMap:
               return _mapControlQvx1.Layer.Basemap != null;
            case Commands.ScrollCursorIntoView:
               IMarkEx mark = args[0] as IMarkEx;
               // Returns the layer that contains the mark, or null when FindShape finds none.
               return FindShape(mark);
            default:
               return null;
         }
      }

      #region properties from IMapControlQvm3
      /// <summary>
      /// AddSelection passes this getter's value, the wrapped control's delegate, to each new
      /// layer's Init.
      /// </summary>
      public ReportProgressDelegate ReportProgress
      {
         get { return _mapControlQvx1.ReportProgress; }
         set { }
      }

      public Worldmodes Worldmode
      {
         get { return _mapControlQvx1.Worldmode; }
         set
         {
            _mapControlQvx1.Worldmode = value;
         }
      }

      public float Zoom
      {
         get => _mapControlQvx1.Zoom;
         set
         {
            _mapControlQvx1.Zoom = value;
         }
      }

      public float AltWorld
      {
         get => _mapControlQvx1.AltWorld;
         set
         {
            _mapControlQvx1.AltWorld = value;
         }
      }

      public Coordinate Center
      {
         get => _mapControlQvx1.Center;
         set
         {
            _mapControlQvx1.Center = value;
         }
      }

      public float ViewDirection
      {
         get { return _mapControlQvx1.ViewDirection; }
         set
         {
            _mapControlQvx1.ViewDirection = value;
         }
      }

      public Coordinate MyLocation
      {
         set
         {
            _mapControlQvx1.MyLocation = value;
         }
      }

      public Coordinate CursorLocation
      {
         set
         {
            _mapControlQvx1.GeoCursor = value;
         }
         get
         {
            return (Coordinate)_mapControlQvx1.GeoCursor;
         }
      }

      public LocationArea CurrentVisibleMapDetail
      {
         set
         {
            _mapControlQvx1.CurrentMapDetail = value;
         }
         get
         {
            return _mapControlQvx1.CurrentMapDetail;
         }
      }

      public double ResolutionMeterPixel => throw new NotSupportedException();

      public IMark MyLocationMark
      {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }
      #endregion

      #region methods from IMapControlQvm
      /// <summary>
      /// returns all marks currently loaded in the map instance or a single specific one
      /// </summary>
      /// <returns>The loaded marks.</returns>
      public List<IMarkEx> GetLoadedMarks(eDatatypes datatype) => _mapControlQvx1.GetLoadedMarks(datatype);
      public Task AddWaypoint(WaypointEx waypointEx)
      {
         throw new NotSupportedException();
      }

      public object AddTrack(TrackEx trackEx)
      {
         throw new NotSupportedException();
      }

      public void AddOnlineTrackPoint(Coordinate trackpointCoordinate)
      {
         throw new NotSupportedException();
      }

      public object AddRoute(RouteEx routeEx)
      {
         throw new NotSupportedException();
      }

      public void AddRouteWpDrag(RouteEx routeEx, Coordinate geoPos, int index, bool last)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Returns false when activation fails, after showing the error as an information message, or
      /// when CreateMapSource yields null. Returns true only after a source layer was added to the
      /// view.
      /// </summary>
      public async Task<bool> AddMap(MapEx mapex)
      {
         bool needsLoad = false;

         if (!MapSourceFactory.Activate(mapex.Mark as MapItem, out string fileError))
         {
            BelviVo.Helper.Message(fileError, Eto.Forms.MessageBoxType.Information);
            needsLoad = false;
         }

         else
         {
            var shp = MapSourceFactory.CreateMapSource(mapex, _mapControlQvx1);
            if (shp != null)
            {
               // Hidden maps are still added, only with Visible false. The draw order comes from
               // the mark's Layer value.
               shp.Visible = !mapex.Hidden;
               shp.DrawOrder = mapex.Mark.Layer;
               _mapControlQvx1.AddLayersToView(shp);
               needsLoad = true;
            }
         }

         return needsLoad;
      }

      /// <summary>
      /// add the specified mark to the corresponding map layer / vbo collection
      /// </summary>
      /// <param name="mark"></param>
      public async Task AddMark(IMarkEx mark)
      {
         // Wraps the single mark in a Selection so single and multiple additions share the
         // AddSelection path.
         await AddSelection(new Selection(mark));
      }

      /// <summary>
      /// Shared-location marks go one by one through UpdateMark so their tracks can be added. Y1P3
      /// is called once only if at least one other mark exists, and it receives the full selection,
      /// shared-location marks included.
      /// </summary>
      public void UpdateMarks(Selection marks, WhatsChanging whats)
      {
         foreach (var item in marks.Where(x => x.IsSharedLocation()))
         {
            UpdateMark(item, whats);
         }

         if (marks.Count(m => !m.IsSharedLocation()) > 0)
         {
            _mapControlQvx1.Y1P3(whats, marks);
         }
      }

      public void UpdateMark(IMarkEx item, WhatsChanging whats)
      {
         // a waypoint belonging to a shared location also needs its track on the map
         if (item.IsSharedLocation())
         {
            ShapeUpdateTrack(item, whats);
            return;
         }

         // Marks that are not on the map are ignored, because no layer is found to apply the
         // change to.
         var shp = FindShape(item);
         if (shp != null)
         {
            shp.ApplyChange(item, whats);
         }
      }

      /// <summary>
      /// updates a shared location mark and adds its track if it is not on the map yet
      /// </summary>
      private void ShapeUpdateTrack(IMarkEx item, WhatsChanging whats)
      {
         // Nothing happens if the waypoint itself is not on the map. Otherwise the change is
         // applied, and the shared track is added if it is missing.
         var shp = FindShape(item);
         if (shp != null)
         {
            shp.ApplyChange(item, whats);
            var sharedTrack = (item as WaypointEx)?.SharedLocationTrackEx;
            // Checking FindShape first keeps repeated updates from adding the same shared track
            // twice.
            if (sharedTrack != null && FindShape(sharedTrack) == null)
            {
               AddMark(sharedTrack);
            }
         }
      }

      /// <summary>
      /// Casts the control's Layer to the concrete Layers type to reach GetContainingMapLayer.
      /// Callers treat a null result as "not on the map".
      /// </summary>
      private Wj.FbB FindShape(IMarkEx mark)
      {
         var layers = (Layers)_mapControlQvx1.Layer;
         return layers.GetContainingMapLayer(mark);
      }

      /// <summary>
      /// adds the items of the selection to the map
      /// </summary>
      public async Task<bool> AddSelection(Selection selection)
      {
         // An activation failure stops the whole selection, with a warning, before any progress is
         // reported or anything is added.
         if (!MapSourceFactory.Activate(selection, out string fileError))
         {
            BelviVo.Helper.Message(fileError, Eto.Forms.MessageBoxType.Warning);
            return false;
         }

         Wj.tFO.f5R(Wj.tFO.ebf.KXb, selection.ToString(), 0, "");
         // update report form
         _mapControlQvx1.ReportProgress(Wj.SJ0.Q903(176896) + selection.ToString(), eReportStatus.NewTaskStarted, 0);

         // Only Map items change needsLoad, so the result reflects the last map in the selection.
         // A selection without maps returns true; for example, a failing map followed by a track
         // returns false.
         bool needsLoad = true;
         // existingShapes holds layers already shown for the items, so they can be replaced.
         // newShapes holds layers built here. Points and pictures are collected for batched
         // AddPoints calls at the end.
         var existingShapes = new List<Wj.FbB>();
         var newShapes = new List<Wj.FbB>();
         var pointMarks = new List<IMarkEx>();
         var otherMarks = new List<IMarkEx>();

         // A selection carrying a drop point leaves at this branch without adding anything and
         // returns false.
         if (selection.DropPointInMap != null)
         {
            CurrentMouseKeysStatus info = (CurrentMouseKeysStatus)selection.DropPointInMap;
            OpenTK.Vector3 vec = _mapControlQvx1.ScreenToWorld(info.x, selection.DropPointInMap.y);
            _mapControlQvx1.WorldShape.WorldToCoordinate(vec);
            return false;
         }

         foreach (var item in selection)
         {
            // A category is expanded by recursing with all of its items. The inner call reports
            // its own progress, and its return value is not used.
            if (item is CatEx imCat)
            {
               await AddSelection(imCat.GetAllItems());
               continue;
            }

            var dt = item.Datatype;
            // The lookup runs before the switch, so for maps it finds the previously shown layer
            // and not the one AddMap adds below.
            if (dt == eDatatypes.Route || dt == eDatatypes.Track || dt == eDatatypes.Map || dt == eDatatypes.Drawing)
            {
               var shp = FindShape(item);
               if (shp != null)
               {
                  existingShapes.Add(shp);
               }
            }

            switch (dt)
            {
               case eDatatypes.Waypoint:
               case eDatatypes.Poi:
                  pointMarks.Add(item);
                  break;
               case eDatatypes.Route:
                  var vbo = new RouteLayerVbo();
                  vbo.Init(item, _mapControlQvx1, ReportProgress);
                  newShapes.Add(vbo);
                  break;
               case eDatatypes.Track:
                  var vbo2 = new TrackLayerVbo();
                  vbo2.Init(item, _mapControlQvx1, ReportProgress);
                  newShapes.Add(vbo2);
                  break;
               // If the parent's first item is not on the map, the whole parent selection is added
               // first. The geo cursor is then set to the coordinate of the selection's first
               // item.
               case eDatatypes.RoutePoint:
               case eDatatypes.TrackPoint:
                  var parent = selection.Parent;
                  if (FindShape(parent.MarkExFirstItem) == null)
                  {
                     await AddSelection(parent);
                  }
                  _mapControlQvx1.GeoCursor = (selection.MarkFirstItem as IMarkPoint).Coordinate;
                  break;
               case eDatatypes.Map:
                  // Each map item overwrites needsLoad with its own AddMap result.
                  needsLoad = await AddMap((MapEx)item);
                  MapLegend.GetLegend(item);
                  break;
               case eDatatypes.Drawing:
                  // When the factory returns null for a drawing, no layer is created and no legend
                  // is requested.
                  var temp = DrawingLayerFactory.GetDrawingLayer(item);
                  if (temp != null)
                  {
                     temp.Init(item, _mapControlQvx1, ReportProgress);
                     newShapes.Add(temp);
                     MapLegend.GetLegend(item);
                  }
                  break;
               case eDatatypes.Picture:
                  otherMarks.Add(item);
                  break;
            }
         }

         // Removing before adding replaces a re-added route, track, map or drawing instead of
         // showing it twice.
         if (existingShapes.Count > 0)
         {
            _mapControlQvx1.RemoveLayersFromView(existingShapes.ToArray());
         }

         if (newShapes.Count > 0)
         {
            _mapControlQvx1.AddLayersToView(newShapes.ToArray());
         }

         if (pointMarks.Count > 0)
         {
            _mapControlQvx1.AddPoints(pointMarks.ToArray());
         }

         // Pictures are added in a separate AddPoints call from waypoints and POIs.
         if (otherMarks.Count > 0)
         {
            _mapControlQvx1.AddPoints(otherMarks.ToArray());
         }

         var basemap = ((Layers)_mapControlQvx1.Layer).Basemap;
         if (basemap != null)
         {
            basemap.z19I(out _);
         }

         // Every path that got past activation and the drop-point check ends here. Recursive calls
         // for categories emit their own start and finish pairs.
         _mapControlQvx1.ReportProgress("", eReportStatus.TaskFinished, 0);

         return needsLoad;
      }

      /// <summary>
      /// remove the specified item from the map
      /// </summary>
      /// <param name="mark"></param>
      public async void RemoveMark(IMarkEx mark)
      {
         // Wraps the single mark so removal always goes through RemoveSelection.
         await RemoveSelection(new Selection(mark));
      }

      /// <summary>
      /// remove the items in the selection from the map
      /// </summary>
      /// <param name="selection"></param>
      public async Task RemoveSelection(Selection selection)
      {
         // A mixed selection is split into groups of one datatype each and handled by recursion.
         // The return keeps the outer call from also reaching the per-item details step below.
         if (!selection.IsAllSameDatatype)
         {
            var grouped = selection.GroupByDatatype();
            foreach (var item in grouped)
            {
               await RemoveSelection(item);
            }
            return;
         }

         Wj.tFO.f5R(Wj.tFO.ebf.MarksRemoved, selection.ToString(), 0, "");

         var dt = selection.Datatype;
         // Waypoints, pictures and POIs are removed as points in one call, and maps through m1Pt.
         if (dt == eDatatypes.Waypoint || dt == eDatatypes.Picture || dt == eDatatypes.Poi)
         {
            _mapControlQvx1.RemovePoints(selection.ToArray());
         }
         else if (dt == eDatatypes.Map)
         {
            _mapControlQvx1.m1Pt(selection.ToArray());
         }
         else if (selection.IsCategories || selection.IsDbs)
         {
            foreach (var item in selection)
            {
               foreach (var shape in _mapControlQvx1.Layer)
               {
                  var removed = new List<IMarkEx>();
                  await shape.HitTest(item, removed);
                  if (removed.Count > 0)
                  {
                     await RemoveSelection(new Selection(removed));
                  }
               }
            }
         }
         else
         {
            // Routes, tracks, drawings and other layer-backed items are gathered and removed in
            // one call. Items with no containing layer are skipped.
            var shapes = new List<Wj.FbB>();
            foreach (var item in selection)
            {
               var shp = FindShape(item);
               if (shp != null)
               {
                  shapes.Add(shp);
               }
            }
            _mapControlQvx1.RemoveLayersFromView(shapes.ToArray());
         }

         // ShowDetails is called for every item of a same-datatype selection after removal,
         // categories and databases included.
         foreach (var item in selection)
         {
            QvxApp.XplorerManager.InfoDialogs.ShowDetails(item);
         }
      }

      public void HideMark(IMarkEx mark)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// True exactly when FindShape finds a layer holding the mark.
      /// </summary>
      public bool ContainsMark(IMarkEx mark)
      {
         var shp = FindShape(mark);
         return shp != null;
      }

      public void Pause()
      {
         throw new NotSupportedException();
      }

      public void Resume()
      {
         // Resuming asks the wrapped control for a render loop flagged as a camera change.
         _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.CamChanged);
      }

      public void Close()
      {
         // Disposes the wrapped control, which every other member here uses, so the wrapper cannot
         // serve further calls.
         _mapControlQvx1.Dispose();
      }

      public void UpdateMapParams()
      {
         throw new NotSupportedException();
      }

      public Coordinate OffsetCoordinate(Coordinate geoPos, double distmeter, double bearingDeg)
      {
         throw new NotSupportedException();
      }

      public void RemoveActiveRoutePoints(RouteEx routeEx, int currentWpIndex)
      {
         throw new NotSupportedException();
      }

      public IMarkEx iZw(IMarkEx intersection)
      {
         throw new NotSupportedException();
      }

      public Task UpdateRoute(RouteEx routeEx, ReportProgressDelegate progressdel = null)
      {
         throw new NotSupportedException();
      }
      #endregion
   }
}
