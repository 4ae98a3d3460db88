/*
 * Implements a map tool, toggled by the J key, that joins two tracks or two routes end to end.
 * While it is active, mouse moves snap to the nearer end of the selected editable track or route.
 * A first left click stores that end and starts a rubberband line. A second click on an end of the
 * same kind from a different parent joins the two objects, saves or recalculates the result,
 * records undo entries and deletes the absorbed object.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI;
using SylaNor.Maps.OTK;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.World.Draw
{
    public class DrawJoin : IDrawInMap
    {
        StatusButton _button;
        DrawManager _manager;

        string _defaultCursor = "locglobal.ico";
        string cursor = null;
        /// <summary>
        /// The setter asks the manager to refresh the cursor at once, so _manager must be assigned
        /// before any cursor change; the constructor does this.
        /// </summary>
        public string CursorName { get => cursor; private set { 
                cursor = value; 
                _manager.AdjustCursor();
            }
        }


        readonly bool canUsePoint = false;
        public string UsePointCommandLabel => "Join";
        public bool CanUsePoint => canUsePoint;

        readonly char keyForActivation = 'J';
        public char KeyForActivation => keyForActivation;

        bool _isActive = false;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Toggling either way clears both picked ends, so a half-finished join never
                // survives deactivation.
                mx1 = null;
                mx2 = null;
                _isActive = value;

                // The button status is marshalled through Application.Instance.Invoke so it is set
                // on the UI thread.
                Application.Instance.Invoke(() => _button.Status = (_isActive == true ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal));
            }
        }

        IMarkEx _parent;
        OpenTK.Graphics.Color4 _col4;

        /// <summary>
        /// Holds the end found by the latest move event; clicks read it instead of searching again,
        /// so a click without a prior move uses the previous snap or null.
        /// </summary>
        private IMarkEx mx = null;
        private IMarkEx mx1 = null; // 2 tracks/routes
        private IMarkEx mx2 = null;

        public DrawJoin(StatusButton button, DrawManager manager)
        {
            _manager = manager;
            _button = button;
        }

        /// <summary>
        /// Compares the distances in meters from coo to the parent's first and last points. On a
        /// tie the last point wins. index is 0 for the first point and int.MaxValue for the last.
        /// Returns false if nothing qualifies or either end is missing.
        /// </summary>
        private bool FindNearestEnd(List<LanraVia.Db.IMarkEx> marks, Coordinate coo, out IMarkEx nearest, out int index)
        {
            nearest = null;
            index = 0;

            if(CanWorkOn(marks))
            {
                var x = _parent.FirstPoint();
                var y = _parent.LastPoint();

                if (x == null || y == null) return false;

                var xx = coo.CalcDistanceMeter(x.Coordinate());
                var yy = coo.CalcDistanceMeter(y.Coordinate());
                nearest = xx < yy ? x : y;
                index = xx < yy ? 0 : int.MaxValue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// find for later use
        /// </summary>
        public bool CanWorkOn(List<LanraVia.Db.IMarkEx> marks)
        {
            if (marks == null) return false;

            // Sets _parent as a side effect to the first editable, selected route or track, or to
            // null; FindNearestEnd and the first click both depend on it.
            _parent = marks.Find(o => o.IsEditable() && (o is RouteEx || o is TrackEx) && 
                BelviVo.UI.Maps.ProjectManagerControl.CountsAsSelected(o, o.Parent()));

            return _parent != null;
        }

        /// <summary>
        /// new click - join tracks
        /// </summary>
        public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            if (!IsActive) return false;

            if (mouse.state == eMouseStatus.Move)
            {
                // Before the first pick, moves only update the cursor and snap, and they return
                // false.
                if (mx1 == null)
                {
                    if (FindNearestEnd(objects, coo, out mx, out _))
                    {
                        CursorName = "<join-point-cursor>";
                        magnet.ApplySnap((mx.Mark as IMarkPoint).Coordinate);
                    }
                    else
                    {
                        CursorName = _defaultCursor;
                    }

                    return false;
                }

                // Key code 27 (Escape) in the second phase drops the first pick and hides the
                // rubberband.
                if (mouse.Key(27))
                {
                    mx1 = null;
                    rubberband?.Hide();

                    return true;
                }

                rubberband?.ApplyChange(coo, WhatsChanging.Position);

                // The rubberband end jumps to a candidate only if it has the first pick's type and
                // a different parent, the same test the second click applies.
                if (FindNearestEnd(objects, coo, out mx, out _) && mx1.GetType() == mx.GetType() && !mx1.Parent().IsSame(mx.Parent()))
                {
                    magnet.ApplySnap((mx.Mark as IMarkPoint).Coordinate);
                    rubberband?.ApplyChange((mx.Mark as IMarkPoint).Coordinate, WhatsChanging.Position);
                }

                return true;
            }

            if (mouse.state != eMouseStatus.LeftClick)
            {
                CursorName = _defaultCursor;

                return false;
            }

            if (mx1 == null)
            {
                if (mx == null) return false;

                mx1 = mx;
                // The line color comes from the first style color of _parent's mark.
                _col4 = HelperOGL.ToColor4((_parent.Mark as IMarkStyle).Color1);

                var start = mx1.Coordinate();
                rubberband?.SetVertex(_col4, start, start, DrawingEntityType.Line);

                return true;
            }

            // The second click uses the last snapped end point only if it is of the same kind and
            // belongs to a different parent.
            if (mx == null || mx1.GetType() != mx.GetType() || mx1.Parent().IsSame(mx.Parent())) return false;

            CursorName = "<join-cursor>";
            mx2 = mx;

            var parent = mx1.Parent();
            var joined = mx2.Parent();

            // The surviving object is recorded for undo before the join changes it.
            QvxApp.UndoManager.Add(parent, WhatsChanging.Position, null);

            if (parent is TrackEx t)
            {
                TrackProzessor.JoinTracks(t, mx1.Mark as Trackpoint, joined as TrackEx, mx2.Mark as Trackpoint);
                QvxApp.CommandManager.SaveTrack(parent, false, true);
            }
            else if (parent is RouteEx route)
            {
                TrackProzessor.JoinRoutes(route, mx1.Mark as RouteWaypoint, joined as RouteEx, mx2.Mark as RouteWaypoint);
                await QvxApp.CommandManager.CalculateRouteAsync(parent, _manager.ReportProgress, true);
            }

            // The absorbed object is recorded for undo before it is deleted in standard mode.
            QvxApp.UndoManager.Add(joined, WhatsChanging.Parent, null);
            await BelviVo.UI.Xplorer.Dialogs.Delete.POQ(joined, DeleteMode.Standard);

            CursorName = _defaultCursor;
            mx1 = null;
            mx2 = null;
            // Resets to a zero-length rubberband at the click position, ready for another join.
            rubberband?.SetVertex(_col4, coo, coo, DrawingEntityType.Line);

            return true;
        }

        /// <summary>
        /// Starting from a command is not offered; CanUsePoint is false and this always throws
        /// NotSupportedException.
        /// </summary>
        public Task StartAsync(List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
        {
            throw new NotSupportedException();
        }
    }
}
