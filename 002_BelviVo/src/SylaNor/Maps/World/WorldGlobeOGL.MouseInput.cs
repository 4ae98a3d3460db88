/*
 * Handles one mouse move over the globe view. It snapshots the shared mouse state and refreshes
 * the crosshair and tooltip, then maps the cursor to a world point and a geographic coordinate.
 * The drawing tool gets the event first and can consume it. Otherwise the method acts on the mouse
 * state: marking, context menu, drag-move, rotation, pan, wheel or pinch camera changes.
 * Dialog-style handlers run through Application.Instance.Invoke, and a render is requested at the
 * end.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Eto.Threading;
using Newtonsoft.Json;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Export;
using Settings = BelviVo.Settings.Settings;
#endregion

namespace SylaNor.Maps.World {
    public partial class WorldGlobeOGL :IMapControlQvx1 {
        private async void OnMouseMove() {
            // Fields are read from this clone. Values that must outlast this call, such as the
            // previous position and drag direction, are written back to _mouse itself.
            var mouse = (CurrentMouseKeysStatus)_mouse.Clone();

            // With the camera still at the origin, nothing can be projected, so the move is
            // ignored.
            if (CamPosition == Vector3.Zero) return;
            if (!_vpRect.Contains(mouse.x, mouse.y)) return;

            #region tooltip

            if (QvxApp.Settings.Maps.MouseCrosshair) {
                _crossHair.ApplyChange(new List<int>
                    { mouse.x, mouse.y, _vpRect.Width, _vpRect.GetHeight() }, WhatsChanging.RotationTransform);
            }

            // The tooltip is cleared first and refilled only when the mouse is idle over the
            // globe.
            _mapDashboard.SetData(DashElement.Tooltip, null);

            #endregion

            #region update coordinates

            Vector3 mousePos = ScreenToWorld(mouse.x, mouse.y);
            // Vector3.Zero is treated as "cursor is off the globe", which clears the shown
            // position.
            if (mousePos == Vector3.Zero) {
                ClearMousePosition();
                return;
            }

            var coordinate = WorldShape.WorldToCoordinate(mousePos);
            if (coordinate is null) return;

            if (mouse.state == eMouseStatus.none) {
                _mapDashboard.SetData(DashElement.Tooltip, new object[] { mouse, _firstMarkAtCursor });
                GeoMouse = coordinate;
                _geoMouseWorld = mousePos;

                // The object hit test runs only after the cursor has moved more than one unit.
                // PutPrev then makes the next Delta count from here.
                if (mouse.Delta > 1) {
                    #region mouse approaching the objects

                    _objectsUnderMouse.Check(coordinate, 20, _renderObjectsScreen, mouse.x, mouse.y);
                    _mouse.PutPrev();

                    #endregion
                }
            }

            #endregion

            // If ProcessMouse returns true, the drawing tool has consumed the event, and neither
            // camera changes nor a render request follow.
            if (!_isBusy) { // avoid collision for async await
                if (await DrawInMap.ProcessMouse(_mouse, coordinate)) return;
            }

            switch (mouse.state) {
                case eMouseStatus.mark:
                    if (_objectsUnderMouse.IsPanel) {
                        Application.Instance.Invoke(() => OnPanelMarked(coordinate));
                    } else {
                        #region updating mouse position text

                        GeoCursor = coordinate;
                        _geoCursor.More.Pixel = WorldShape.ToPixel(mousePos);
                        _geoCursorWorld = mousePos;

                        #endregion
                    }
                    break;
                case eMouseStatus.rightclick:
                    Application.Instance.Invoke(() => OnContextClick(coordinate));
                    break;
                case eMouseStatus.drag:
                    if (mouse.button1) {
                        if (mouse.Delta > 0) {
                            // Moves the camera from the previous world point to the current one.
                            // It is skipped when either point missed the globe or both are equal.
                            var prevPos = ScreenToWorld(mouse.x_prev, mouse.y_prev);
                            if (mousePos != Vector3.Zero && prevPos != Vector3.Zero && mousePos != prevPos) {
                                OnCameraPropertyChangeDragMove(mousePos, prevPos);
                                SetAxisLock(mouse.Key('A'));
                                _mouse.PutPrev();
                            }
                        }
                    } else if (mouse.button2 && mouse.Delta > 0) {
                        // The rotation axis is fixed once per drag by the larger absolute delta,
                        // e.g. dx 8 and dy 3 gives dragx. It is stored in _mouse so later clones
                        // keep it.
                        if (mouse.dragdirection == eMouseStatus.none) {
                            _rotcenter = WorldCenterScreen;
                            if (_rotcenter != Vector3.Zero)
                                mouse.dragdirection = _mouse.dragdirection = mouse.AbsDx > mouse.AbsDy ? eMouseStatus.dragx : eMouseStatus.dragy;
                        }

                        if (mouse.dragdirection != eMouseStatus.none) {
                            OnCameraPropertyChangeRotate(mouse, _rotcenter);
                            _mouse.PutPrev();
                        }
                    }
                    break;
                case eMouseStatus.pan:
                    // The earlier point is rebuilt from the deltas: x 100 with deltax 5 gives 95,
                    // and y 50 with deltay 4 gives 54.
                    var deltaPos = ScreenToWorld(mouse.x - mouse.deltax, mouse.y + mouse.deltay);
                    if (mousePos != Vector3.Zero && deltaPos != Vector3.Zero && mousePos != deltaPos) {
                        OnCameraPropertyChangeDragMove(mousePos, deltaPos);
                        SetAxisLock(mouse.Key('A'));
                    }
                    break;
                case eMouseStatus.wheel:
                    // With the reverse setting on, the wheel sign flips, so 2 clicks zoom as -2
                    // around the cursor's world point.
                    OnCameraPropertyChangeDelta(Q_Settings_cam_mousewheelzoomreverse ? -mouse.wheelclicks : mouse.wheelclicks, mousePos);
                    mouse.state = eMouseStatus.none;
                    break;
                case eMouseStatus.pinch:
                    OnCameraPropertyChangeDelta(mouse.wheelclicks, mousePos);
                    break;
            }

            // Every move that reaches this line, handled or not, asks the render loop for a
            // redraw.
            RequestRenderLoop(eRenderLoopFlags.Render);
        }
    }
}
