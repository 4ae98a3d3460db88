/*
 * Moves one map mark by two clicks: CanWorkOn picks a candidate from the marks under the cursor,
 * the first left click picks it up, mouse moves drag its coordinate, and the second left click
 * drops and saves it. The candidate is either an editable point mark that counts as selected or
 * any shape mark. While a mark is picked up, CanWorkOn refuses new candidates, so the mark being
 * moved cannot change mid-move. Setting IsActive drops any pickup state and updates the toolbar
 * button on the UI thread. StartAsync begins a move as if the user had left-clicked.
 */
using System.Linq;

namespace SylaNor.Maps.World.Draw
{
    public class MovePoints : IDrawInMap
    {
        BelviVo.UI.StatusButton _button;
        DrawManager _manager;
        string cursor;
        private string _defaultCursor;

        public MovePoints(BelviVo.UI.StatusButton butt, DrawManager manager)
        {
            _defaultCursor = LanraVia.Localization.AppResources.DrawMove;
            _button = butt;
            _manager = manager;
        }

        public string CursorName
        {
            get
            {
                return cursor;
            }
            // Every change asks the manager to refresh the cursor, so assign through this property
            // rather than the field.
            private set
            {
                cursor = value;
                _manager.AdjustCursor();
            }
        }

        public string UsePointCommandLabel => LanraVia.Localization.AppResources.DrawMove;

        public bool CanUsePoint => _canUsePoint;
        public char KeyForActivation => _keyForActivation;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                // Switching the tool on or off abandons a pending move without running the save
                // branch; any coordinate already written to the mark during Move stays in memory.
                _movingObject = null;
                _movableObject = null;
                _drawOnce = false;
                _isActive = value;
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    _button.Status = _isActive ? BelviVo.UI.StatusButton.eStatus.Active : BelviVo.UI.StatusButton.eStatus.Normal;
                });
            }
        }

        bool _isActive;
        /// <summary>
        /// Constant, so this tool never reports that it can use a point.
        /// </summary>
        readonly bool _canUsePoint = false;
        readonly char _keyForActivation = 'M';

        LanraVia.Db.IMarkEx _movingObject;
        LanraVia.Db.IMarkEx _movableObject;
        LanraVia.Geo.Coordinate _newCoordinate;

        public bool CanWorkOn(System.Collections.Generic.List<LanraVia.Db.IMarkEx> mark_list)
        {
            if (mark_list == null || mark_list.Count == 0)
                return false;
            // Keeps the picked-up mark as the only candidate until it is dropped.
            if (_movingObject != null)
                return false;
            // Find returns the first match in list order; a shape mark matches even if it is not
            // editable or selected.
            _movableObject = mark_list.Find(o =>
            (LanraVia.Db.DbExtensions.IsEditable(o) && o.Mark is LanraVia.Db.IMarkPoint && BelviVo.UI.Maps.ProjectManagerControl.CountsAsSelected(o, LanraVia.Db.DbExtensions.Parent(o))) || o is Shape.ShapeMark);
            if (_movableObject == null)
                return false;
            return true;
        }

        public async System.Threading.Tasks.Task StartAsync(System.Collections.Generic.List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband, Magnet magnet, LanraVia.Geo.Coordinate coo)
        {
            // With _drawOnce set, later LeftDragged events are ignored and only a real LeftClick
            // can drop the mark; the IsActive setter clears it again.
            _drawOnce = true;
            await HandleMouseAsync(new LanraVia.Maps.CurrentMouseKeysStatus { state = LanraVia.Maps.eMouseStatus.LeftClick }, coo, objects, rubberband, magnet);
        }
        bool _drawOnce = false;

        public async System.Threading.Tasks.Task<bool> HandleMouseAsync(LanraVia.Maps.CurrentMouseKeysStatus mouse, LanraVia.Geo.Coordinate coo, System.Collections.Generic.List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            // The first click picks up the candidate found by CanWorkOn; the second
            // click drops and saves it.
            if (mouse.state == LanraVia.Maps.eMouseStatus.LeftClick || (mouse.state == LanraVia.Maps.eMouseStatus.LeftDragged && _drawOnce == false))
            {
                if (_movingObject == null)
                {
                    _movingObject = _movableObject;
                    // Starts from the mark's own position so the first Move has a base; non-point
                    // marks start at the click.
                    _newCoordinate = _movingObject?.Mark is LanraVia.Db.IMarkPoint startPoint ? startPoint.Coordinate : coo;
                    // A calibration point reports a Calpoints change for its parent map; any other
                    // mark reports itself as the new selection.
                    if (_movingObject is LanraVia.Db.CalpointEx cp)
                        await Eto.Forms.Application.Instance.InvokeAsync(async () => await BelviVo.QvxApp.CommandManager.UpdateAfterChange(new LanraVia.Db.Selection(cp.ParentMap), null, LanraVia.Db.WhatsChanging.Calpoints));
                    else
                        await Eto.Forms.Application.Instance.InvokeAsync(async () => await BelviVo.QvxApp.CommandManager.UpdateAfterChange(new LanraVia.Db.Selection(_movingObject), null, LanraVia.Db.WhatsChanging.Selection));
                    CursorName = LanraVia.Localization.AppResources.DrawAdvSelect;
                    magnet.ApplySnap(coo);
                }
                else
                {
                    _movableObject = null;
                    // Draws the rubberband at the final coordinate before the point is moved and
                    // saved.
                    rubberband.Tyw(_movingObject, false, _newCoordinate);
                    if (_movingObject.Mark is LanraVia.Db.IMarkPoint pos)
                        LanraVia.Db.DbExtensions.Move(pos, _newCoordinate);
                    _movingObject.NeedRecalc = true;
                    // The position-details panel is added only when no panel of that DashType
                    // exists, so repeated moves never add duplicates; the same check runs for the
                    // navigation dashboard.
                    if (BelviVo.QvxApp.Settings.Maps.MapDashbord.Panels.Where(o => o is SylaNor.Maps.Dashboard.IDashPanel d).Select(o => (SylaNor.Maps.Dashboard.IDashPanel)o).FirstOrDefault(o => o.DashType == "[add] POSITION DETAILS") == null)
                        BelviVo.QvxApp.Settings.Maps.MapDashbord.Panels.Add(new SylaNor.Maps.Dashboard.IDashPanel { DashType = "[add] POSITION DETAILS", CodeParam01 = "1" });
                    if (BelviVo.QvxApp.Settings.Maps.NaviDashbord.Panels.Where(o => o is SylaNor.Maps.Dashboard.IDashPanel d).Select(o => (SylaNor.Maps.Dashboard.IDashPanel)o).FirstOrDefault(o => o.DashType == "[add] POSITION DETAILS") == null)
                        BelviVo.QvxApp.Settings.Maps.NaviDashbord.Panels.Add(new SylaNor.Maps.Dashboard.IDashPanel { DashType = "[add] POSITION DETAILS", CodeParam01 = "1" });
                    // Saving is awaited before _movingObject is cleared, so the cleanup below runs
                    // only after the save finishes.
                    await _movingObject.Save(false);
                    _movingObject = null;
                    _manager.ReportProgress("", LanraVia.eReportStatus.Clear, 0);
                    // An empty selection clears the highlight left from pickup.
                    await BelviVo.QvxApp.CommandManager.UpdateAfterChange(new LanraVia.Db.Selection(), null, LanraVia.Db.WhatsChanging.Selection);
                }
                return true;
            }
            if (_movingObject != null)
            {
                if (mouse.state == LanraVia.Maps.eMouseStatus.Move)
                {
                    _newCoordinate = coo;
                    var r = rubberband.WorldShape.CoordinateToWorld(coo);
                    // For a shape mark the cursor coordinate is offset: by the mark's current
                    // point when its anchor is 0, otherwise by the cursor's world position from
                    // the rubberband shape.
                    if (_movingObject is Shape.ShapeMark)
                        _newCoordinate += _movingObject.Mark is LanraVia.Db.IMarkPoint mp && !(_movingObject is Shape.ShapeMark shapeMark && shapeMark.GetAnchor() != 0) ? mp.Coordinate : new LanraVia.Geo.Coordinate(r.X, r.Y);
                    if (_movingObject.Mark is LanraVia.Db.IMarkPoint pmp)
                        pmp.Coordinate = _newCoordinate;
                    // True when exactly one delta is zero: Dx=0, Dy=5 shows the vertical cursor,
                    // Dx=4, Dy=0 the horizontal one, while Dx=3, Dy=-2 or Dx=Dy=0 snap and show
                    // the mark's name.
                    if ((mouse.Dx == 0 || mouse.Dy == 0) && (mouse.Dx != 0 || mouse.Dy != 0))
                        CursorName = (mouse.Dx == 0) ? LanraVia.Localization.UILocalize.DrawMoveV : LanraVia.Localization.UILocalize.DrawMoveH;
                    else
                    {
                        magnet.ApplySnap(_newCoordinate);
                        CursorName = _defaultCursor + ": " + _movingObject.Name;
                    }
                    mouse.PutPrev();
                    return true;
                }

                if (mouse.state == LanraVia.Maps.eMouseStatus.MoveUp)
                {
                    // Only while the button is active does the cursor return to selection mode and
                    // the rubberband get redrawn for every object except the candidate, each using
                    // its own NeedRecalc flag.
                    if (_button.Status == BelviVo.UI.StatusButton.eStatus.Active)
                    {
                        CursorName = LanraVia.Localization.AppResources.DrawAdvSelect;
                        magnet.ApplySnap(_movableObject?.Mark is LanraVia.Db.IMarkPoint pm ? pm.Coordinate : coo);
                        foreach (var obj in objects)
                            if (obj != _movableObject)
                                rubberband.Tyw(obj, obj.NeedRecalc, coo);
                    }
                    else
                        CursorName = null;
                    return true;
                }
            }
            // False tells the caller the event was not used, for example a Move while nothing is
            // picked up.
            return false;
        }
    }
}
