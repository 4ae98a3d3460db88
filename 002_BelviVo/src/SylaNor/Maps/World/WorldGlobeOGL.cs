/*
 * Drives a globe-style map view. It keeps two lists of render objects, one for world space and one
 * for screen overlays, along with layers, dashboards, a crosshair and camera state. The
 * constructor registers the waypoint layer, the cursor and location marks, the dashboards and the
 * crosshair, then creates the DrawManager and the tile preparer loop. Progress reports and
 * found-object events both end in UpdateCursor, which picks one cursor and hands it to Set_Cursor.
 * Changing Worldmode swaps the globe layer in or out and keeps the visible map area across the
 * camera reset.
 */
#nullable enable
using Newtonsoft.Json.Linq;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Helper;
using LanraVia.Map;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Source;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using SylaNor.World;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace SylaNor.Maps.World;

public partial class WorldGlobeOGL : IMapControlQvx1
{
    /// <summary>
    /// Objects drawn in world coordinates; ClearRenderObjects passes each one to nPU before
    /// emptying the list.
    /// </summary>
    List<IRenderObject> _renderObjectsWorld;
    /// <summary>
    /// Overlays drawn in screen coordinates; the constructor fills it in this order: map dashboard,
    /// GPS dashboard, crosshair.
    /// </summary>
    List<IRenderObject> _renderObjectsScreen;
    MapWindowDashboard _mapDashboard;
    MapWindowDashboard _gpsDashboard;
    ObjectsUnderMouse _objectsUnderMouse;
    Crosshair _crossHair;
    WaypointsLayerWorld _wpsLayer;
    XYZIndicator _xyz;
    Globe _globe;
    INativeMapControl _worldControl;

    Worldmodes _worldMode;

    WaypointEx _cursorMark;
    WaypointEx _myLocationMark;
    int _mapIndex;
    public SylaNor.Maps.World.Draw.DrawManager DrawInMap { get; private set; }
    public IWorldShape WorldShape { get; private set; }
    bool _active;

    public bool Active
    {
        get { return _active; }
        set
        {
            if (value != _active)
            {
                _active = value;
            }
        }
    }

    int _uniqueId;

    public int UniqueId
    {
        get { return _uniqueId; }
        private set
        {
            if (value != _uniqueId)
            {
                _uniqueId = value;
            }
        }
    }

    Wj.Mb7 _tilepreparerLoop;
    public Wj.Mb7 TilePreparerLoop { get { return _tilepreparerLoop; } private set { if (value != _tilepreparerLoop) { _tilepreparerLoop = value; } } }

    public event MapControlContentChangedDelegate OnContentChanged;

    public ReportProgressDelegate ReportProgress
    {
        // Each read wraps OnReportProgress in a new delegate instance.
        get { return new ReportProgressDelegate(OnReportProgress); }
    }

    bool _isBusy;

    /// <summary>
    /// Any status other than Busy clears the busy flag, so a finished or failed step brings back
    /// the normal cursor. UpdateCursor gets false here, so a progress report never yields the hand
    /// cursor. The message and status go to the Busy element of the map dashboard.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    bool OnReportProgress(string aMessage, eReportStatus aStatus = eReportStatus.Ok, int aPercent = 0)
    {
        _isBusy = aStatus == eReportStatus.Busy;
        UpdateCursor(false);
        _mapDashboard.SetData(DashElement.Busy, this, aMessage, aStatus);
        return true;  // continue
    }

    string _currentCursorName;


    /// <summary>
    /// Forwards the name to dPu only when it differs from the last one sent, so repeated
    /// UpdateCursor calls with the same result leave the control's cursor untouched.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    void Set_Cursor(string aCursorName)
    {
        if (aCursorName != _currentCursorName)
        {
            dPu(_worldControl, aCursorName);
            _currentCursorName = aCursorName;
        }
    }

    /// <summary>
    /// Priority order: the waiting cursor while busy, then any cursor the DrawManager asks for,
    /// then the hand when aFoundInMap is true, otherwise the default. For example, with a drawing
    /// cursor set and objects under the mouse, the drawing cursor wins over the hand.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    void UpdateCursor(bool aFoundInMap)
    {
        if (_isBusy)
            Set_Cursor(QvxCursors.Waiting);
        else if (DrawInMap.CursorName != null)
            Set_Cursor(DrawInMap.CursorName);
        else if (aFoundInMap)
            Set_Cursor(QvxCursors.Hand);
        else
            Set_Cursor(QvxCursors.Default);
    }

    #region GPS

    PhotosLayer _photoslayer;
    /// <summary>
    /// Built only on first access and then reused on later reads. Like the waypoint layer in the
    /// constructor, it is passed to GPS and added to Layer through RP5.
    /// </summary>
    PhotosLayer _photosLayer
    {
        get
        {
            if (_photoslayer == null)
            {
                _photoslayer = new PhotosLayer("Asphalt Photos");
                GPS(_photoslayer, null, this, null);
                RP5(Layer, _photoslayer);
            }
            return _photoslayer;
        }
    }


    Timer _loopeventTimer;
    eRenderLoopFlags _loopeventTimerFlags;
    CancellationTokenSource _cancelTokenSource;

    /// <summary>
    /// Auto-reset event created unset in the constructor and disposed in Dispose.
    /// </summary>
    AutoResetEvent _signalLoop;
    CurrentMouseKeysStatus _keys;
    CurrentMouseKeysStatus _mouse;
    eRenderLoopFlags _renderLoopFlag;
    FpsCounter _fpsCounter = new FpsCounter();

    bool _ignoreRenderEvents;
    bool _renderSuspendedTillNextResize;
    bool _rendered;
    int rc;
    object _m1lock = new();

    int _tilesBusy;
    bool _needResolutionCalc;

    ConcurrentBag<IDisposable> _oglTrash;
    MeasureElapsedTime _tilesTimer = new MeasureElapsedTime();
    Wj.ABj _exportBuffer;
    AutoResetEvent _exportWaiter;

    #endregion


    int _level;
    int _tileLevel;
    int itercount;
    int _countTiles;
    Vector3 fwd, _up, _left;
    Vector3 retFront, retUp, retRight;


    #region Kamera
    Coordinate _camGeo;
    float _sichtweiteGrad;
    float _camAnglePitch;
    float _camViewDirection;
    float _altWorld;

    string _camDebugInfo = "";
    #endregion


    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void SetFocus()
    {
        ePD(_worldControl);
    }

    Vector3 _rotcenter;
    Matrix4 _frustrumMatrix;
    Matrix4 _frustrumMatrixInverse;
    Matrix4 _projWorld;
    Matrix4 _viewWorld;
    Matrix4 _projScreen;
    Matrix4 _viewScreen;

    Wj.qwJ _vpRect;

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public WorldGlobeOGL(INativeMapControl aWorldControl, int aUniqueId)
    {
        UniqueId = aUniqueId;
        _mapIndex = -1;

        _worldControl = aWorldControl;
        _signalLoop = new AutoResetEvent(false);

        // The mode is read from the application settings straight into the field, so construction
        // does not run the Worldmode setter's layer switching.
        _worldMode = lPZ(EPo(VPs(QvxApp.Settings)));
        _renderObjectsWorld = new List<IRenderObject>();
        _objectsUnderMouse = new ObjectsUnderMouse(this);
        // Each found-objects event becomes a cursor update through OnFoundObjects.
        _objectsUnderMouse.OnFoundObjects += OnFoundObjects;

        // Layer has to exist before RP5 adds the waypoint layer to it.
        Layer = new Layers();
        _wpsLayer = new WaypointsLayerWorld("MapPointsWorld");
        GPS(_wpsLayer, null, this, null);
        RP5(Layer, _wpsLayer);

        // The cursor mark and the location mark from fP0 both go into the waypoint layer's mark
        // renderer. The location mark is also handed to the DrawManager below.
        _cursorMark = StandardMaps.CursorMarkInMap;
        _wpsLayer.MapmarksRenderer.AddMark(_cursorMark, true, true);
        WaypointEx locationMark = (WaypointEx)fP0();
        _wpsLayer.MapmarksRenderer.AddMark(locationMark, true, true);

        _renderObjectsScreen = new List<IRenderObject>();
        // The map dashboard is created here because OnReportProgress writes to it with no null
        // check.
        _mapDashboard = (MapWindowDashboard)iPR(VPs(rPp()));
        _mapDashboard.SetData(DashElement.Tooltip, _objectsUnderMouse, this);
        _mapDashboard.SetData(DashElement.Cursor, new DashPopupDelegate(ULJ));
        _renderObjectsScreen.Add(_mapDashboard);
        // The GPS slot starts as MapWindowDashboard.Empty and holds second place in the screen
        // list.
        _gpsDashboard = MapWindowDashboard.Empty;
        _renderObjectsScreen.Add(_gpsDashboard);

        _crossHair = new Crosshair(this, DPF(VPs(QvxApp.Settings)));
        _renderObjectsScreen.Add(_crossHair);

        // DrawManager takes the ObjectsUnderMouse built above, so that object must be created
        // first.
        DrawInMap = new DrawManager(_objectsUnderMouse, locationMark, this);
        TilePreparerLoop = new Wj.Mb7(this);

        // Sets the first cursor directly rather than through UpdateCursor, which records it as the
        // last cursor sent.
        Set_Cursor(QvxCursors.Default);
        hLP();
        JLA();
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    void OnFoundObjects(List<IMarkEx> aFound)
    {
        // A non-empty list gives the hand cursor, unless the view is busy or the DrawManager names
        // a cursor.
        UpdateCursor(aFound.Count > 0);
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Shutdown order: the loop event timer goes through iPd, the tile preparer loop gets zCi,
        // the token source is cancelled, then the animation timer and the loop signal are
        // disposed. The null checks cover fields that may still be unset.
        if (_loopeventTimer != null)
            iPd(_loopeventTimer);
        TilePreparerLoop?.zCi();
        _cancelTokenSource?.Cancel();

        if (_animateTimer != null)
            _animateTimer.Dispose();
        _signalLoop?.Dispose();
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    void ClearRenderObjects()
    {
        // Each world and screen render object goes through nPU before its list is emptied.
        foreach (IRenderObject item in _renderObjectsWorld)
            nPU(item);
        PPX(_renderObjectsWorld);

        foreach (IRenderObject item in _renderObjectsScreen)
            nPU(item);
        _renderObjectsScreen.Clear();

        // Each layer goes through sPW before GPC runs on the whole collection.
        foreach (Wj.FbB layer in Layer)
            sPW(layer);
        GPC(Layer);
    }


    #region Waypoints

    IMarkEx _firstMarkAtCursor;

    #endregion Waypoints

    bool Q_Settings_cam_mousewheelzoomreverse;
    int _camHash;
    float _prevAngle = float.MaxValue;

    double _resolutionMeterPerPixel;
    int _realScale;
    LanraVia.Geo.LocationArea _currentMapDetail = new LanraVia.Geo.LocationArea();
    System.Threading.Timer _animateTimer;

    sAnimation _aniCurrent;

    Layers _layer;
    Coordinate _geoMouse = new LanraVia.Geo.Coordinate();
    Vector3 _geoMouseWorld;
    Vector3 _geoCursorWorld;
    Coordinate _geoCursor = new LanraVia.Geo.Coordinate();

    internal static WorldGlobeOGL Instance;

    public Worldmodes Worldmode
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        get { return _worldMode; }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        set
        {
            // Assigning the current mode again does nothing.
            if (value != _worldMode)
            {
                // Switching to Globe: unless qPG returns true for _mainLayer, the main layer gets
                // DrawOrder 1 and a layer built by LPN from StandardMaps.EmptyWorld is added.
                if (value == Worldmodes.Globe)
                {
                    if (!qPG(_mainLayer))
                    {
                        _mainLayer.DrawOrder = 1;
                        var mlayer = (Wj.FbB)LPN(StandardMaps.EmptyWorld, this);
                        Layer.AddLayer(mlayer);
                    }
                }
                else
                {
                    // Any other mode: the first layer whose MapType is Globe goes through TPP with
                    // 0 and then vPv. If the main layer is transparent, it is first passed to hPl.
                    var globeLayer = Layer.Find(lay => lay.MapType == Worldmodes.Globe);
                    if (globeLayer != null)
                    {
                        if (MapSourceExtensions.IsTransparent(_mainLayer))
                            hPl(Layer, _mainLayer);
                        TPP(globeLayer, 0);
                        vPv(Layer, globeLayer);
                    }
                }

                // lPn runs on the layers before the new mode is stored.
                lPn(Layer);
                _worldMode = value;

                // The area shown before GLu is saved and written back after it. The camera is then
                // reset to north.
                LanraVia.Geo.LocationArea detail = CurrentMapDetail;
                GLu();
                CurrentMapDetail = detail;
                OnCameraPropertyChangeCoord(CameraProperty.ResetNorth);
            }
        }
    }
}
