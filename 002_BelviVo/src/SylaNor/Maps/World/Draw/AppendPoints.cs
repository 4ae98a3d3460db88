/*
 * Adds points to a map object with the mouse. While the pointer moves, it snaps to whichever end
 * of the selected editable route, track or waypoint is nearer, and a left click on such an end
 * starts an appending session there. Later left clicks insert a point into the parent at the
 * chosen index: undo is recorded first, then the track or drawing is saved, the route is
 * recalculated, or a new waypoint is created and saved. Between clicks a rubberband line follows
 * the pointer, except when the tour planner is a roundtrip control. Setting IsActive clears all
 * session state, and VvQ can seed a session from a tour planner.
 */
using OpenTK.Graphics;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps.OTK;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.World.Draw
{
  public class AppendPoints : IDrawInMap
  {
    private StatusButton _button;
    private DrawManager _manager;

    public AppendPoints(StatusButton button, DrawManager manager)
    {
      this._button = button;
      this._manager = manager;
    }

    private static int wpcounter;
    private string cursor;
    private string _defaultCursor = (string) "LeftArrow";
    private readonly char _activationKey = 'A';
    private bool _isActive;
    private ITourPlanner _tourPlanner;
    /// <summary>
    /// End point picked by the nearest-end search; it becomes _appendingObject when clicked.
    /// </summary>
    private IMarkEx _appendableObject;
    /// <summary>
    /// Non-null means an appending session is running; CanWorkOn refuses new targets while it is
    /// set.
    /// </summary>
    private IMarkEx _appendingObject;
    private IMarkEx _parent;
    /// <summary>
    /// 0 inserts before the first point, int.MaxValue appends after the last.
    /// </summary>
    private int _insertIdx;
    private Color4 _col4;
    /// <summary>
    /// Set by StartAsync so that ending the session with Escape also switches the tool off.
    /// </summary>
    private bool _drawOnce;

    public string CursorName
    {
      get => this.cursor;
      // Every assignment calls AdjustCursor on the manager, even when the name is unchanged.
      private set
      {
        this.cursor = value;
        this._manager.AdjustCursor();
      }
    }

    public string UsePointCommandLabel => AppResources.DrawAddPoints;

    public bool CanUsePoint => (object) this._appendingObject != null;

    public char KeyForActivation => this._activationKey;

    public bool IsActive
    {
      get => this._isActive;
      // Any assignment, true or false, discards the current session and tour planner; the button
      // status is then updated through the Eto application's Invoke.
      set
      {
        this._appendingObject = (IMarkEx) null;
        this._appendableObject = (IMarkEx) null;
        this._parent = (IMarkEx) null;
        this._drawOnce = false;
        this._isActive = value;
        this._tourPlanner = (ITourPlanner) null;
        Eto.Forms.Application.Instance.Invoke<StatusButton.eStatus>((Func<StatusButton.eStatus>) (() =>
        {
          StatusButton.eStatus status = this._isActive ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal;
          this._button.Status = status;
          return status;
        }));
      }
    }

    /// <summary>
    /// Starts a session on the planner's mark without a click, appending at the end; the mark's
    /// Mark is cast to IMarkStyle for the line colour.
    /// </summary>
    public void VvQ(ITourPlanner tourPlanner)
    {
      this._tourPlanner = tourPlanner;
      this._appendingObject = (IMarkEx) tourPlanner.MarkEx;
      this._insertIdx = int.MaxValue;
      this._parent = (IMarkEx) tourPlanner.MarkEx;
      this._col4 = HelperOGL.ToColor4(((this._parent.Mark as IMarkStyle).Color1));
    }

    /// <summary>
    /// Compares the cursor's distance to both ends, e.g. 30 m to the first and 120 m to the last
    /// picks the first with index 0; on a tie the last end and int.MaxValue win.
    /// </summary>
    private bool FindAppendableEnd(List<IMarkEx> objects, Coordinate coo)
    {
      if (this.CanWorkOn(objects))
      {
        IMarkEx first = this._parent.FirstPoint();
        IMarkEx last = this._parent.LastPoint();
        // A parent without points cannot be extended.
        if (first == null || last == null)
          return false;
        double num1 = Calculations.CalcDistanceMeter(coo, first.Coordinate());
        double num2 = Calculations.CalcDistanceMeter(coo, last.Coordinate());
        this._appendableObject = num1 < num2 ? first : last;
        this._insertIdx = num1 < num2 ? 0 : int.MaxValue;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Besides the check, this overwrites _parent with the first editable, selected route, track or
    /// waypoint, or with null when none matches.
    /// </summary>
    public bool CanWorkOn(List<IMarkEx> objects)
    {
      if (objects == null || (object) this._appendingObject != null)
        return false;
      this._parent = objects.Find((Predicate<IMarkEx>) (o =>
      {
        if (o.IsEditable() && (o is RouteEx || o is TrackEx || o is WaypointEx))
          return ProjectManagerControl.CountsAsSelected(o, o.Parent());
        return false;
      }));
      return (object) this._parent != null;
    }

    /// <summary>
    /// The passed coordinate is replaced by the first object's coordinate, so objects must not be
    /// empty; the call then acts as a left click there.
    /// </summary>
    public async Task StartAsync(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
    {
      this._drawOnce = true;
      coo = objects[0].Coordinate();
      await this.HandleMouseAsync(new CurrentMouseKeysStatus()
      {
        state = eMouseStatus.LeftButtonPressed
      }, coo, objects, rubberband, magnet);
    }

    public async Task<bool> HandleMouseAsync(
      CurrentMouseKeysStatus mouse,
      Coordinate coo,
      List<IMarkEx> objects,
      Rubberband currentRubberband,
      Magnet magnet)
    {
      bool isRoundtrip = this._tourPlanner is RouteRoundtripControl;
      // With a null rubberband, every rubberband call below is skipped for roundtrips.
      Rubberband rubberband = isRoundtrip ? null : currentRubberband;
      bool needRubberInit = false;
      if (!this.IsActive)
        return false;

      if (mouse.state == eMouseStatus.Moving)
      {
        if (this.FindAppendableEnd(objects, coo))
        {
          this.CursorName = "CloakRequest";
          magnet.ApplySnap((this._appendableObject.Mark as IMarkPoint).Coordinate);
          return false;
        }
        if (this._appendingObject == null)
        {
          this.CursorName = this._defaultCursor + Wj.SJ0.Q903(164600);
          return false;
        }
        // Key 27 is Escape. A true result from AddPoint with a null point keeps appending going;
        // otherwise appending stops, and a one-shot session started from StartAsync also turns the tool
        // off.
        if (mouse.Key(27))
        {
          rubberband?.Hide();
          if ((this._parent as IMarkWithPointsEx).AddPoint(null, int.MaxValue))
            return true;
          this._appendingObject = null;
          if (this._drawOnce)
            this.IsActive = false;
          this.CursorName = this._defaultCursor + Wj.SJ0.Q903(164600);
          return true;
        }
        // The snapped position, not the raw one, drives the rubberband preview.
        Coordinate snapped = magnet.OnMouseMove(coo, objects);
        rubberband?.ApplyChange(snapped, WhatsChanging.Points);
        this.CursorName = this._defaultCursor;
        return false;
      }

      // Other mouse states only reset the cursor.
      if (mouse.state != eMouseStatus.LeftButtonPressed)
      {
        this.CursorName = this._defaultCursor;
        return false;
      }

      // A click near an end starts the session; the rubberband begins as a zero-length line at
      // that end point.
      if (this.FindAppendableEnd(objects, coo))
      {
        this._appendingObject = this._appendableObject;
        this._col4 = HelperOGL.ToColor4(((this._parent.Mark as IMarkStyle).Color1));
        Coordinate start = this._appendableObject.Coordinate();
        rubberband?.SetVertex(this._col4, start, start, DrawingEntityType.LineString);
        return true;
      }

      // Reached with no session and no matching object, so there is nothing to insert into.
      if (this._parent == null)
        return false;

      needRubberInit = true;
      bool pointAdded = false;
      DrawingEntityType entityType = DrawingEntityType.LineString;
      this.CursorName = (string) Wj.SJ0.Q903(19690);
      // Fills in elevation when it is zero, before the point is stored.
      await DemTools.GetElevationIfZero(coo);

      // When the undo manager invokes this, it rebinds _parent to the restored selection, and the
      // cleared flag stops the rubberband from restarting below.
      Action<Selection> callback = s =>
      {
        this._parent = s.MarkExFirstItem;
        rubberband?.Hide();
        needRubberInit = false;
      };

      if (this._parent is TrackEx)
      {
        Trackpoint trackpoint = new Trackpoint()
        {
          Coordinate = coo
        };
        magnet.SetHighlight(trackpoint);
        TrackEx track = this._parent as TrackEx;
        // Undo is recorded before the insert, so the snapshot precedes the change.
        QvxApp.UndoManager.Add(track, WhatsChanging.Points, callback);
        track.InsertPoint(trackpoint, this._insertIdx);
        QvxApp.CommandManager.SaveTrack(track, false, false);
      }
      else if (this._parent is DrawingEx)
      {
        Trackpoint point = new Trackpoint();
        point.Coordinate = coo;
        magnet.SetHighlight(point);
        QvxApp.UndoManager.Add(this._parent, WhatsChanging.Points, callback);
        // A true result ends the preview: the rubberband is hidden instead of restarted.
        pointAdded = (this._parent as IMarkWithPointsEx).AddPoint(point, this._insertIdx);
        QvxApp.CommandManager.SaveMarkEx(this._parent);
        this._col4 = HelperOGL.ToColor4(((this._parent as DrawingEx).NewEntityStyle as IMarkStyle).Color1);
        entityType = (this._parent as DrawingEx).NewEntityType;
      }
      else if (this._parent is RouteEx)
      {
        RouteWaypoint rtewp = new RouteWaypoint()
        {
          Coordinate = coo
        };
        magnet.SetHighlight(rtewp);
        RouteEx route = this._parent as RouteEx;
        QvxApp.UndoManager.Add(route, WhatsChanging.Points, callback);
        // A roundtrip route keeps only the newly clicked point before it is recalculated.
        if (isRoundtrip)
          route.ClearPoints();
        route.InsertRouteWp(rtewp, this._insertIdx, false);
        // Recalculation reports progress through the manager.
        await QvxApp.CommandManager.CalculateRouteAsync(route, this._manager.ReportProgress, true);
      }
      else if (this._parent is WaypointEx)
      {
        // The waypoint case creates a separate new waypoint in the parent's category; undo is
        // recorded as New after it is saved and shown in the active map.
        Waypoint waypoint = new Waypoint()
        {
          Coordinate = coo
        };
        waypoint.IdCat = this._parent.Mark.IdCat;
        magnet.SetHighlight(waypoint);
        await QvxApp.Settings.Gps.SetNewWpName(waypoint);
        WaypointEx waypointEx = new WaypointEx(waypoint, (ViewModel) this._parent.Viewmodel);
        await waypointEx.Save(true);
        QvxApp.UndoManager.Add(waypointEx, WhatsChanging.New, null);
        await QvxApp.CommandManager.UpdateAfterNew(new Selection(waypointEx), false);
        MapControlWithToolbar activeMap = QvxApp.MapsManager.ActiveInstance;
        activeMap?.AddSelectionNow(new Selection(waypointEx), MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        if (this._tourPlanner != null)
          await this._tourPlanner.AddPoint(waypoint, null, null);
      }

      // Otherwise the rubberband restarts from the new point, using the drawing's entity colour
      // and type when the parent is a drawing.
      if (pointAdded)
        rubberband?.Hide();
      else if (needRubberInit)
        rubberband?.SetVertex(this._col4, coo, coo, entityType);
      this.CursorName = this._defaultCursor;
      return true;
    }
  }
}
