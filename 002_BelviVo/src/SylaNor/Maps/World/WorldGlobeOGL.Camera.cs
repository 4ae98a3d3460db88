/*
 * Handles the OpenGL globe's camera: it sizes the viewport and projection matrices, turns center,
 * zoom, altitude, drag and rotate requests into new camera positions through WorldShape, and
 * derives the view and frustum matrices. Every camera change goes through
 * OnCameraPropertyChangeCoord, which commits position, lookat, up, altitude and geo coordinate
 * only when WorldShape accepts the new position, then requests a render loop. CalcFrustrum
 * combines the current camera with _projWorld from SetupViewport, so SetupViewport must have run
 * first. WorldToScreen and ScreenToWorld then read the matrices CalcFrustrum stored.
 */
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo.Settings;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        private void SetupViewport()
        {
            Size<int> size = _worldControl.ViewportSize;
            int width = size.Width;
            int height = size.Height;
            // A zero-sized viewport, such as a minimized window, returns early and leaves _vpRect
            // and every matrix at its previous value.
            if (width == 0 || height == 0)
                return;

            OpenTK.Graphics.OpenGL.GL.Viewport(0, 0, width, height);
            _vpRect = new Wj.qwJ(0, 0, width, height);

            // Screen-space objects are resized before the projections are rebuilt.
            foreach (IRenderObject renderObject in _renderObjectsScreen)
                renderObject.Resize(new Vector3(width, height, 0));

            _projWorld = WorldShape.CreateProjection(_vpRect);
            // The orthographic box is width by height with depth 0 to 4. The eye sits at z 0.5
            // over the viewport center, so screen objects can use pixel coordinates. For 800x600
            // the eye is at (400,300). Integer division truncates odd sizes, so a width of 801
            // gives 400.
            _projScreen = Matrix4.CreateOrthographic(width, height, 0f, 4f);
            _viewScreen = Matrix4.LookAt(width / 2, height / 2, 0.5f, width / 2, height / 2, 0f, 0f, 1f, 0f);
        }

        private void UpdateCamera()
        {
            // CurrentCameraPosition builds a new snapshot on each call. If its hash equals the
            // stored one, overlays and world objects are not re-prepared, and a hash collision
            // would skip them too.
            if (_camHash == CurrentCameraPosition.GetHashCode())
                return;
            _camHash = CurrentCameraPosition.GetHashCode();

            foreach (var layer in Layer)
            {
                IRenderObject overlay = layer.RenderObjectScreen;
                if (overlay != null)
                    overlay.PrepareForView(_globe, _vpRect, false);

                RenderObjectTools.Initialize(layer.RenderObjectsWorld, _globe, _vpRect, true);
            }
        }

        private void UpdateRenderObjects()
        {
            foreach (var layer in Layer)
            {
                IRenderObject overlay = layer.RenderObjectScreen;
                if (overlay != null)
                    overlay.PrepareForView(_globe, _vpRect, true);

                // Unlike UpdateCamera, this runs without a hash check. Overlays are prepared with
                // the flag set to true, and world objects are told that the camera is changing.
                RenderObjectTools.NotifyChange(layer.RenderObjectsWorld, layer.MarkEx, WhatsChanging.Camera);
            }
        }

        public Coordinate Center
        {
            get { return _camGeo; }
            set
            {
                // Invalid coordinates are ignored without any signal to the caller.
                if (!Coordinate.IsCoordinateOk(value))
                    return;
                
                OnCameraPropertyChangeCoord(CameraProperty.Center, value);
            }
        }
      
        private Vector3 CenterPoint()
        {
            // If clipping changes the center, the center lies outside the shown map.
            bool centerOk = ClipMap(Center) == Center; // Ist der Kartenmittelpunkt nicht dargestellt?
                       
            if (!centerOk || !((MapSettings)BelviVo.QvxApp.Settings.Maps).ZoomCentersCursor)
                return CamLookat;

            // Setting Center commits a new CamLookat when WorldShape accepts the position, so the
            // value returned next is the recentred lookat.
            Center = GeoCursor;

            return CamLookat;
        }

        public float Zoom
        {
            get
            {
                return (float)WorldShape.T1id(CameraProperty.Zoom, CurrentCameraPosition);
            }
            set
            {
                try
                {
                    // Some zoom values act as commands. 1001 and 1003 move Closer by 1 and 3, and
                    // 999 and 997 by -1 and -3. 995 starts a lasso selection, 0 fits the main
                    // layer's item extent, 1 recentres and applies zoom 1, and -1 fits the visible
                    // loaded location areas. Any other value does nothing, and any exception is
                    // swallowed.
                    if (value == 1001)
                        OnCameraPropertyChangeDelta(1, CenterPoint());
                    else if (value == 1003)
                        OnCameraPropertyChangeDelta(3, CenterPoint());
                    else if (value == 999)
                        OnCameraPropertyChangeDelta(-1, CenterPoint());
                    else if (value == 997)
                        OnCameraPropertyChangeDelta(-3, CenterPoint());
                    else if (value == 995)
                        DrawInMap.SelectByLasso(zl => CurrentMapDetail = zl);
                    else if (value == 0)
                        CurrentMapDetail = (LocationArea)(_mainLayer.MarkEx.GetMapItem() as MapItem).GetMaximumExtent(0d);
                    else if (value == 1)
                    {
                        CenterPoint();
                        OnCameraPropertyChangeCoord(CameraProperty.Zoom, value);
                    }
                    else if (value == -1)
                        CurrentMapDetail = (LocationArea)new Selection(GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.LocationArea).Where(m => m.IsVisible)).GetMaximumExtent();
                }
                catch (Exception)
                {
                }
            }
        }

        public float AltWorld
        {
            get { return _altWorld; }
            set
            {
                OnCameraPropertyChangeCoord(CameraProperty.AltWorld, value);
            }
        }

        /// <summary>
        /// Each access builds a new snapshot of the camera fields, the viewport size and the
        /// resolution.
        /// </summary>
        CameraPosition CurrentCameraPosition
        {
            get
            {
                return new CameraPosition() { Position = CamPosition, Lookat = CamLookat, Up = CamUp, GeoPosition = _camGeo, AltWorld = _altWorld, ViewportSize = new Size<int>(_vpRect.Width, _vpRect.GetHeight()), Worldmode = Worldmode, Level = Level, ResolutionMeterPerPixel = _resolutionMeterPerPixel };
            }
        }

        private void OnCameraPropertyChangeCoord(CameraProperty property, params object[] deltas)
        {
            CameraPosition newCamPos = WorldShape.CalcNewCameraPosition(property, CurrentCameraPosition, deltas);

            // A rejected position leaves the camera unchanged and requests no render.
            if (!newCamPos.Ok)
                return;

            CamPosition = newCamPos.Position;
            CamLookat = newCamPos.Lookat;
            CamUp = newCamPos.Up;

            _altWorld = newCamPos.AltWorld;
            // The geo coordinate comes from the eye position, not from the lookat point.
            _camGeo = WorldShape.WorldToCoordinate(newCamPos.Position);

            RequestRenderLoop(eRenderLoopFlags.CamChanged);
        }
        private void OnCameraPropertyChangeDelta(float delta, Vector3 focus)
        {
            OnCameraPropertyChangeCoord(CameraProperty.Closer, delta, focus);
        }

        private void OnCameraPropertyChangeDragMove(Vector3 from, Vector3 to)
        {          
            // retRight is the camera right axis from the last CalcFrustrum, so drags follow the
            // view as it was last computed.
            OnCameraPropertyChangeCoord(CameraProperty.DragMove, from, to, retRight);
            UpdateGeoCursor(GetMouseState());
        }
        private void OnCameraPropertyChangeRotate(CurrentMouseKeysStatus s, Vector3 rotateFocusA)
        {
            float deltaDegree = HelperOGL.Angle(_vpRect.Width / 2, _vpRect.Height / 2, s.x_prev, s.y_prev, s.x, s.y);
            // A NaN angle or a zero angle means the mouse made no usable turn around the viewport
            // center, so nothing changes.
            if (float.IsNaN(deltaDegree))
                return;
            if (deltaDegree == 0)
                return;

            OnCameraPropertyChangeCoord(CameraProperty.DragRotate, deltaDegree, rotateFocusA, retRight, s);
            UpdateGeoCursor(GetMouseState());
        }

        private void CalcFrustrum()
        {
            // The frustum is skipped until the camera has a position and the viewport is not the
            // empty rectangle.
            if (CamPosition.Equals(Vector3.Zero))
                return;
            if (_vpRect == Wj.qwJ.mae)
                return;

            try
            {
                _viewWorld = Matrix4.LookAt(CamPosition, CamLookat, CamUp);
                // The combined view*projection matrix and its inverse drive screen/world
                // conversion in Get3DByCoordinates and WorldToScreen.
                _frustrumMatrix = _viewWorld * _projWorld;
                _frustrumMatrixInverse = Matrix4.Invert(_frustrumMatrix);
            }
            catch (Exception)
            {
                // If inversion throws, _viewWorld may already hold the new value while the axes
                // and pitch keep their old values.
                return;
            }

            Matrix4 viewWorldInv = Matrix4.Invert(_viewWorld);
            // The rows of the inverse view matrix are the camera's right, up and front axes in
            // world coordinates.
            retUp = viewWorldInv.Row1.Xyz;
            retFront = viewWorldInv.Row2.Xyz;
            retRight = viewWorldInv.Row0.Xyz;

            if (Worldmode == LanraVia.Maps.Worldmodes.SkyBox)
                _camAnglePitch = HelperOGL.Angle(Vector3.Zero, CamPosition, retFront);
            else
                _camAnglePitch = HelperOGL.Angle(Vector3.Zero, new Vector3(0, 0, 1), retFront);

            if (float.IsNaN(_camAnglePitch))
                _camAnglePitch = 0;

            // Below 20 degrees of pitch the up axis is intersected with the shape instead of the
            // front axis. For example, a pitch of 10 uses retUp. The hit point gives the view
            // azimuth.
            Vector3 middle = _camAnglePitch < 20 ? retUp :retFront;
            var p = WorldShape.Intersect(CamPosition, middle);
            Coordinate c = WorldShape.WorldToCoordinate(p);
           
            _camViewDirection = (float)WorldShape.AzimuthLamp(_camGeo, c);
            _sichtweiteGrad = (float)WorldShape.T1id(CameraProperty.Sichtweite, CurrentCameraPosition);
        }

        private Vector3 Get3DByCoordinates(int x, int y, float depth)
        {
            return WorldShape.IntersectClippingHelper(new Vector3(x, y, depth), _vpRect.X, _vpRect.Y, _vpRect.Width, _vpRect.La8(),
                                      0f, 1f, _frustrumMatrixInverse);
        }
        public Vector2 WorldToScreen(Vector3 wow)
        {
            return WorldShape.FromClippingHelper(wow, _vpRect.X, _vpRect.Y, _vpRect.Width, _vpRect.La8(),
                                                  _frustrumMatrix);
        }
        public Vector3 ScreenToWorld(int x, int y)
        {
            float depth = 0;
            if (!_rendered)
                return Vector3.Zero;

            depth = HelperOGL.GetDepth(x, y);
            // A depth of 1 is the far plane, meaning nothing is drawn under the pixel. That case
            // returns Vector3.Zero, the same value as before the first render.
            if (depth == 1f)
                return Vector3.Zero;
                return Get3DByCoordinates(x, y, depth);
        }

    }
}
