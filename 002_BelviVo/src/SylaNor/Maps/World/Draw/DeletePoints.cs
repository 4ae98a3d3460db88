/*
 * A map drawing tool that deletes one editable, selected point under the mouse. On a mouse move,
 * CanWorkOn stores the first qualifying point in _deletableObject, changes the cursor and snaps
 * the magnet to that point. A later click deletes the stored point through the handler for its
 * type. StartAsync simulates one click and sets _drawOnce, so the tool switches itself off after
 * that single deletion.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer.Dialogs;

namespace SylaNor.Maps.World.Draw
{
    //***********************************************************************************************
    public partial class DeletePoints : IDrawInMap
    {
        private StatusButton _button = null;
        private DrawManager _manager = null;
        private string _defaultCursor = null;
        private string cursor;

        //*******************************************************************************************
        public string CursorName
        {
            get { return cursor; }
            // Each assignment calls _manager.AdjustCursor without a null check, so _manager must
            // be assigned before any cursor change.
            private set
            {
                cursor = value;
                _manager.AdjustCursor();
            }
        }

        public string UsePointCommandLabel
        {
            get { return AppResources.DrawDeletePoints; }
        }

        public bool CanUsePoint { get; } = true;
        public char KeyForActivation { get; } = 'a';

        private bool _isActive = false;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Clears the stored target and the one-shot flag so neither carries over when the
                // tool is toggled.
                _deletableObject = null;
                _drawOnce = false;
                _isActive = value;
                // The button status is updated through Application.Instance.Invoke.
                Application.Instance.Invoke(() => _button.Status = _isActive ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal);
            }
        }

        //*******************************************************************************************
        public bool CanWorkOn(List<IMarkEx> objects)
        {
            if (objects is null)
                return false;
            // Find returns the first match in list order, or null if none matches. A match must be
            // editable, carry an IMarkPoint mark and count as selected relative to its parent.
            _deletableObject = objects.Find(o =>
            { if (o.IsEditable() && o.Mark is IMarkPoint)
                    return ProjectManagerControl.CountsAsSelected(o, (IMarkEx)o.Parent());
                return false; });
            // Every call overwrites _deletableObject, and a call with no match sets it to null.
            return _deletableObject is not null;
        }

        //*******************************************************************************************
        IMarkEx _deletableObject;
        public async Task StartAsync(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
        {
            _drawOnce = true;
            // The synthetic click does not call CanWorkOn, so it deletes only a point stored by an
            // earlier move; if none is stored, nothing happens.
            var mouse = new CurrentMouseKeysStatus()
            { state = eMouseStatus.Click };
            await HandleMouseAsync(mouse, coo, objects, rubberband, magnet);
        }

        private bool _drawOnce = false;
        public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            if (!IsActive)
                return false;

            // A move only picks the target and snaps to it; it never deletes and always returns
            // false.
            if (mouse.state == eMouseStatus.Move)
            {
                if (!CanWorkOn(objects))
                {
                    CursorName = _defaultCursor;
                    return false;
                }

                CursorName = "Cursor.Unsupported";
                magnet.ApplySnap(_deletableObject.Coordinate());
                return false;
            }

            // Any state other than Move or Click restores the default cursor.
            if (mouse.state != eMouseStatus.Click)
            {
                CursorName = _defaultCursor;
                return false;
            }

            if (_deletableObject is null)
                return false;

            CursorName = AppResources.DrawDeletingActivity;
            if (_deletableObject is RouteWaypointEx)
            {
                await QvxApp.CommandManager.DeleteRoutePoints(new Selection(_deletableObject));
            }
            else if (_deletableObject is TrackpointEx)
            {
                QvxApp.CommandManager.DeleteTrackpoints(new Selection(_deletableObject));
            }
            else if (_deletableObject is DrawingEntityEx)
            {
                await QvxApp.CommandManager.DeleteDrawingPoints(new Selection(_deletableObject));
            }
            else if (_deletableObject is WaypointEx)
            {
                var waypoint = _deletableObject;
                // Waypoints get an undo entry before they are deleted.
                QvxApp.UndoManager.Add(waypoint, WhatsChanging.Deleted, null);
                await Delete.POQ(waypoint, DeleteMode.Normal);
            }
            else if (_deletableObject is CalpointEx cp)
            {
                cp.DeletePoint();
                // A calibration point removes itself, then the whole parent map is refreshed
                // through Application.Instance.Invoke.
                await Application.Instance.Invoke(async () => await QvxApp.CommandManager.UpdateAfterChange(new Selection(cp.ParentMap), null, WhatsChanging.AnythingByProject));
            }
            else {
                // Other point types are not deleted here, yet the click still counts as handled
                // below.
                Helper.Todo(AppResources.DeletingWithDeleteKey + _deletableObject.ToString());
            }

            // Only a deletion started by StartAsync deactivates the tool.
            if (_drawOnce)
                IsActive = false;
            _deletableObject = null;
            CursorName = _defaultCursor;
            return true;
        }
    }
}
