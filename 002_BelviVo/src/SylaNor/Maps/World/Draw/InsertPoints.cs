/*
 * Lets the user add a vertex to an editable, selected route or track on the map in two clicks.
 * While the tool is active, moving the mouse over a hit line segment shows an insert cursor. The
 * first click creates a new waypoint or trackpoint after that segment and hands it to the
 * rubberband; further moves drag it with snapping. A second click writes the point into the route
 * or track with an undo entry, then recalculates the route or saves the track, and Escape during
 * the drag discards it. StartAsync runs the same flow for a single insertion.
 */
using Eto.Forms;
using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LanraVia.Geo;
using LanraVia.Db;
using BelviVo;
using BelviVo.UI;
using static LanraVia.QvxConstants;
using BelviVo.UI.Maps;
using LanraVia.Maps;
using LanraVia.Localization;
using LanraVia.Dems;
using System.Threading.Tasks;
using QvxItinero;

namespace SylaNor.Maps.World.Draw
{
    public class InsertPoints : IDrawInMap
    {
        readonly StatusButton _button;
        readonly DrawManager _manager;
        string cursor;
        string _defaultCursor;
        public string CursorName { get => cursor; 
            private set
            {
                cursor = value;

                // Lets the draw manager pick up the new cursor at once; the null check skips this
                // when no manager was passed in.
                _manager?.AdjustCursor();
            } }

        public string UsePointCommandLabel => AppResources.DrawInsert;
        /// <summary>
        /// True only between the first and the second click, while a new point is being dragged.
        /// </summary>
        public bool CanUsePoint => _movingObject != null; 

        public char KeyForActivation => 'I';



        public InsertPoints(StatusButton a, DrawManager b)
        {
            // Restored after every insert, cancel or unhandled mouse event.
            _defaultCursor = (string)Icons.PointerTrack;
            _button = a;
            _manager = b;
        }



        bool _isActive = false;
        /// <summary>
        /// Any assignment, even of the same value, drops a point in progress without inserting it
        /// and clears the one-shot flag.
        /// </summary>
        public bool IsActive { get => _isActive; set {
                _movingObject = null;
                _insertableObject = null;
                _drawOnce = false;
                _isActive = value;
                                
                // Updates the button through Application.Instance.Invoke so the control is touched
                // on the UI thread.
                Application.Instance.Invoke(StatusButtonActiveStatus);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private StatusButton.eStatus StatusButtonActiveStatus()
        {
            StatusButton.eStatus aret;
                
            // Active shows the tool as on and Normal as off; the status is also returned to the
            // Invoke call.
            _button.Status = aret = _isActive ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal;
            
            return aret;
        }
        



        /// <summary>
        /// The route or track under the mouse; it becomes the target of the insertion at the first
        /// click.
        /// </summary>
        LanraVia.Db.IMarkEx _insertableObject;
        /// <summary>
        /// The new point being placed, non-null only between the two clicks.
        /// </summary>
        LanraVia.Db.IMarkEx _movingObject;
        int _insertIdx;
        /// <summary>
        /// Set by StartAsync so the tool switches itself off after one insert or cancel.
        /// </summary>
        bool _drawOnce = false;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanWorkOn(List<IMarkEx> objects) {
            if (objects == null)
                return false;
            // While a point is dragged no new target is looked up, so the target found at the
            // first click stays in place until the commit.
            if (_movingObject != null)
                return false;

            // Takes the first object that is editable, has the mouse over one of its line segments
            // and counts as selected together with its parent; this overwrites the previous
            // target, with null when none matches.
            _insertableObject = objects.Find(o => o.IsEditable() && MouseHit.HasLineIdx(o.MouseHit) && ProjectManagerControl.CountsAsSelected(o, o.Parent()));

            return _insertableObject != null;


        }




        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task StartAsync(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo) {

            _drawOnce = true;
            // The passed coordinate is replaced by the first object's own coordinate, so objects
            // must hold at least one item.
            coo = objects[0].Coordinate();
            // Feeds a synthetic mouse-down into the normal handler, which starts the insertion
            // when an object qualifies.
            await HandleMouseAsync(new CurrentMouseKeysStatus() { state = eMouseStatus.Down },coo, objects, rubberband,magnet);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            // An inactive tool ignores all events and reports them as unhandled.
            if (IsActive == false)
                return false;

            switch (mouse.state) {
                case eMouseStatus.Move: {
                        // Hovering over a valid segment before the first click: snap and show the
                        // insert cursor without consuming the event.
                        if (CanWorkOn(objects) == true) {
                            magnet.ApplySnap(coo);
                            CursorName = "PointerInsert";
                            return false;
                        }

                        if (_movingObject == null) {
                            CursorName = _defaultCursor;
                            return false;
                        }

                        // Escape cancels the drag; the new point was never added to the route or
                        // track, so dropping the reference is enough.
                        if (mouse.Key((int)System.Windows.Forms.Keys.Escape) == true) {
                            _movingObject = null;

                            if (rubberband != null)
                                rubberband.Hide();
                            else
                                Debug.Assert(false);

                            if (_drawOnce)
                                IsActive = false;
                            return true;
                        }

                        // Snaps the position, then moves both the rubberband preview and the new
                        // point to it.
                        coo = magnet.OnMouseMove(coo, objects);

                        if (rubberband != null)
                            rubberband.ApplyChange(coo, WhatsChanging.WhatsMoving);
                        else
                            Debug.Assert(false);

                        (_movingObject.Mark as LanraVia.Db.IMarkPoint).Coordinate = coo;
                        return true;
                    }
                case eMouseStatus.Down: {
                        if (CanWorkOn(objects) == true) {
                            // The new point goes after the hit segment; for example LineIdx 2
                            // gives _insertIdx 3 and Pos 4.
                            _insertIdx = _insertableObject.MouseHit.LineIdx.Value + 1;

                            if (_insertableObject is RouteEx) {
                                RouteWaypoint wpt = new RouteWaypoint();                                                      
                                wpt.Pos = _insertIdx + 1;

                                _movingObject = new RouteWaypointEx(wpt, _insertableObject as RouteEx);
                                
                                rubberband.Tyw(_movingObject as RouteWaypointEx, true, null);

                            } else if (_insertableObject is TrackEx) { // not a route
                                Trackpoint trkp = new Trackpoint();                            
                                trkp.Pos = _insertIdx + 1;

                                _movingObject = new TrackpointEx(trkp, _insertableObject as TrackEx);
                                rubberband.Tyw(_movingObject as TrackpointEx, true, null);

                            }
                            else {
                                rubberband.Tyw(_movingObject, true, null);
                            }

                            CursorName = _defaultCursor;
                            return true;
                        }

                        // A click away from any segment with nothing being dragged is not handled.
                        if (_movingObject == null)
                            return false;

                        CursorName = CoordinateIcon.Add;
                        magnet.SetHighlight(_movingObject.Mark);

                        // Fills in the height from the elevation model when it is still zero,
                        // before the point is inserted.
                        await DemTools.GetElevationIfZero(_movingObject.Mark);

                        if (_insertableObject is RouteEx) {
                            RouteEx route = _insertableObject as RouteEx;
                            QvxApp.UndoManager.Add(route, WhatsChanging.WhatsMoving, null);
                            route.InsertNewStation(_movingObject.Mark as RouteWaypoint, _insertIdx, true);
                            // Routes are recalculated with the new station, reporting progress
                            // through the draw manager; tracks are only saved.
                            await QvxApp.CommandManager.CalculateRouteAsync(route, _manager.ReportProgress, true);
                        } else if (_insertableObject is TrackEx) {
                            TrackEx track = _insertableObject as TrackEx;
                            QvxApp.UndoManager.Add(track, WhatsChanging.WhatsMoving, null);
                            track.InsertPoint(_movingObject.Mark as Trackpoint, _insertIdx);
                            QvxApp.CommandManager.SaveTrack(track, false, false);
                        }

                        CursorName = _defaultCursor;
                        // Clearing the moving point ends the drag, so the next move or click looks
                        // for a new target.
                        _movingObject = null;

                        if (rubberband != null)
                            rubberband.Hide();
                        else
                            Debug.Assert(false);

                        // A run from StartAsync switches the tool off here, which also resets the
                        // remaining state.
                        if (_drawOnce)
                            IsActive = false;
                        return true;
                    }
                    default:
                        // Any other mouse state restores the default cursor and is reported as
                        // unhandled.
                        CursorName = _defaultCursor;
                        break;
                }

            return false;

        }
    }
}
