using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI.Maps;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Map;
using LanraVia.Maps;
using OpenTK;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Source;
using Wj;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// Small helpers of the map view: settings, layers, marks and mouse.
    /// </summary>
    public partial class WorldGlobeOGL
    {
        Vector3 CamPosition { get; set; }

        Vector3 CamLookat { get; set; }

        Vector3 CamUp { get; set; }

        MapControlContentChangedDelegate dhv => OnContentChanged;

        #region settings

        static object rPp() => QvxApp.Settings;

        static MapSettings VPs(object settings) => ((BelviVo.Settings.Settings)settings).Maps;

        static object EPo(MapSettings maps) => maps.ShowInMap;

        static Worldmodes lPZ(object showInMap) => ((MapSettings.ShowInMapParameters)showInMap).OpenNewMapWorldmode;

        static bool DPF(MapSettings maps) => maps.MouseCrosshair;

        static object iPR(MapSettings maps) => MapWindowDashboard.GetMapWindowDashboard(maps);

        static object Yvm() => QvxApp.MapsManager;

        static void Lva(object mapsManager) => ((MapsManager)mapsManager).NotifyRenderLoop();

        #endregion

        #region layers

        static void GPS(object layer, object markEx, IMapControlQvx1 control, object progress)
            => ((FbB)layer).Init((IMarkEx)markEx, control, (LanraVia.ReportProgressDelegate)progress);

        static void RP5(Layers layers, object layer) => layers.AddLayer((FbB)layer);

        static bool hPl(Layers layers, object layer) => layers.RemoveLayer((FbB)layer);

        static void vPv(Layers layers, object layer) => layers.RemoveLayer((FbB)layer);

        static void lPn(Layers layers) => layers.SortByDrawOrder();

        static void GPC(Layers layers) => layers.ClearLayers();

        static object JvV(Layers layers) => layers.Basemap;

        static int Pnk(Layers layers) => layers.Count;

        static void sPW(object layer) => ((FbB)layer).Dispose();

        static object oP2(object layer) => ((FbB)layer).RenderObjectScreen;

        static object Dv3(object layer) => ((FbB)layer).MarkEx;

        static object Ovp(object layer) => ((FbB)layer).Boundingbox;

        static int XnQ(object layer) => ((FbB)layer).DrawOrder;

        static void TPP(object layer, int drawOrder) => ((FbB)layer).DrawOrder = drawOrder;

        static bool wvB(object layer, IMarkEx mark) => ((FbB)layer).Contains(mark);

        static void KvT(object layer, IMarkEx mark, WhatsChanging whats) => ((FbB)layer).ApplyChange(mark, whats);

        static void Qve(object layer) => ((FbB)layer).ApplyChange(((FbB)layer).MarkEx, WhatsChanging.All);

        static void jLX(FbB[] layers)
        {
            foreach (var layer in layers)
                Qve(layer);
        }

        static void Jvz(IQmvReader reader, IMarkEx map) => ((FbB)reader).ApplyChange(map, WhatsChanging.QmvChanged);

        /// <summary>
        /// True when a layer's area is known, so it needs no update of its own.
        /// </summary>
        static bool Svc(object area) => LocationArea.IsValid((LocationArea)area);

        /// <summary>
        /// True for a layer that covers the whole world.
        /// </summary>
        static bool qPG(object layer) => ((FbB)layer)?.Boundingbox?.IsGlobal == true;

        /// <summary>
        /// The map of the basemap when none is open.
        /// </summary>
        static object qn8() => StandardMaps.EmptyWorld;

        object LPN(IMarkEx mark, IMapControlQvx1 control) => MapSourceFactory.CreateMapSource(mark, control);

        void QLm(FbB[] layers) => AddLayers(layers);

        /// <summary>
        /// The new pyramid layer is drawn from the next frame on.
        /// </summary>
        void xnb(FbB layer) => RequestRenderLoop(eRenderLoopFlags.LayerDirty);

        static void vn9(Globe globe) => globe.UpdateTextures();

        void GLu() => ChangeWorldmode();

        static bool IsUnitsLayer(FbB layer) => layer is MapGrid;

        static bool IsQmvLayer(FbB layer) => layer is IQmvReader;

        #endregion

        #region render objects and marks

        static void nPU(IRenderObject renderObject) => renderObject.Dispose();

        static void PPX(List<IRenderObject> renderObjects) => renderObjects.Clear();

        static void QnI(IRenderObject renderObject, bool visible) => renderObject.Hidden = !visible;

        static void pv2(MapmarksRendererWorld renderer, IMarkEx[] pois) => renderer.AddMarks(pois);

        /// <summary>
        /// The mark the magnet shows where a drawn point snaps to.
        /// </summary>
        static object fP0() => new WaypointEx(new Waypoint { Name = "Magnet" }, null);

        static double xvK(Coordinate c) => c.Longitude;

        static void TnE(Coordinate c, double altitude) => c.Altitude = altitude;

        void ZoomToMark(IMarkEx mark)
        {
            var area = mark?.BoundingBox;
            if (LocationArea.IsValid(area))
                CurrentMapDetail = area;
        }

        void OnInvalidate() => RequestRenderLoop(eRenderLoopFlags.Render);

        /// <summary>
        /// The cursor panel of the dashboard opens the cursor menu.
        /// </summary>
        void ULJ(object sender) => ShowConxteMenuOnWorld(sender);

        /// <summary>
        /// Keeps a coordinate inside the main layer's area.
        /// </summary>
        Coordinate ClipMap(Coordinate c)
        {
            var box = _mainLayer?.Boundingbox;
            if (box == null || c == null || box.IsPointIn(c, 0d))
                return c;
            var clipped = new Coordinate(Math.Max(box.South, Math.Min(box.North, c.Latitude)), Math.Max(box.West, Math.Min(box.East, c.Longitude)));
            clipped.Unit = c.Unit;
            return clipped;
        }

        #endregion

        #region native control and mouse

        static void dPu(INativeMapControl control, string cursorName) => control.SetCursor(cursorName);

        static void ePD(INativeMapControl control) => control.SetFocus();

        static void iPd(Timer timer) => timer.Dispose();

        CurrentMouseKeysStatus GetMouseState() => _mouse;

        void UpdateGeoCursor(CurrentMouseKeysStatus mouse)
        {
            if (mouse == null)
                return;
            var world = ScreenToWorld(mouse.x, mouse.y);
            if (world == Vector3.Zero)
                return;
            _geoMouseWorld = world;
            GeoMouse = WorldShape.WorldToCoordinate(world);
        }

        /// <summary>
        /// The pointer left the globe: the mouse position is no longer known.
        /// </summary>
        void ClearMousePosition()
        {
            _geoMouseWorld = Vector3.Zero;
            _mapDashboard.SetData(DashElement.Mouse, _geoCursor, null);
        }

        /// <summary>
        /// While the key is held, dragging moves the camera along one axis only.
        /// </summary>
        void SetAxisLock(bool locked)
        {
            if (_mouse != null && locked && _mouse.dragdirection == eMouseStatus.none)
                _mouse.dragdirection = Math.Abs(_mouse.deltax) > Math.Abs(_mouse.deltay) ? eMouseStatus.dragx : eMouseStatus.dragy;
        }

        /// <summary>
        /// The cursor moves from its last position to the new one in the same frame; a cursor
        /// that jumps is placed at once.
        /// </summary>
        void GeoCursorInterpolate(Coordinate value)
        {
            if (value == null)
                return;
            _geoCursorWorld = WorldShape?.CoordinateToWorld(value) ?? Vector3.Zero;
        }

        /// <summary>
        /// A click on a dashboard panel runs the panel's action.
        /// </summary>
        void OnPanelMarked(Coordinate coordinate)
        {
            var hits = new List<object>();
            foreach (var renderObject in _renderObjectsScreen)
                renderObject.HitTest(new Vector3(_mouse.x, _mouse.y, 0), coordinate, ref hits);
            var panel = hits.OfType<IDashPanel>().FirstOrDefault();
            panel?.PopupFunc?.Invoke(panel is DashTextPanel text ? text.PopupFuncParams : null);
        }

        /// <summary>
        /// A right click opens the menu of the marks under the mouse, or the cursor menu.
        /// </summary>
        void OnContextClick(Coordinate coordinate)
        {
            var found = _objectsUnderMouse._found?.ToList() ?? new List<IMarkEx>();
            if (found.Count > 0)
            {
                ShowMarksMenu(coordinate, found);
                return;
            }
            GeoCursor = coordinate;
            ShowConxteMenuOnWorld(this);
        }

        #endregion

        #region start

        /// <summary>
        /// Makes this view the one the static helpers refer to.
        /// </summary>
        void hLP() => Instance = this;

        /// <summary>
        /// Starts the render loop.
        /// </summary>
        void JLA()
        {
            _cancelTokenSource = new CancellationTokenSource();
            RenderLoop(_cancelTokenSource.Token);
            RequestRenderLoop(eRenderLoopFlags.CreateGlobe | eRenderLoopFlags.Resize);
        }

        #endregion
    }
}
