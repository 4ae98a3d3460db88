/*
 * A map tool that splits a route or a track in two at a selected point. While it is active, mouse
 * movement with no button pressed looks among the objects under the mouse for an editable,
 * selected trackpoint or route waypoint, remembers it in _cutObject, switches the cursor and snaps
 * the magnet to it. A following mouse-down cuts the point's parent there and records undo steps
 * before and after the change. The route or track that was cut is recalculated or saved, and the
 * new part is saved, shown in the map and refreshed. Setting IsActive forgets any remembered point
 * and updates the button on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;

namespace SylaNor.Maps.World.Draw
  {
  public class DrawCut : IDrawInMap
    {
    StatusButton _button;
    DrawManager _manager;
    /// <summary>
    /// _defaultCursor is shown whenever no cuttable point is under the mouse, and cursor holds the
    /// name currently in use.
    /// </summary>
    string _defaultCursor = "Cursor_w_Scissors16.cur", cursor;
    public string CursorName
      {
      get { return cursor; }
      private set
        {
        cursor = value;
        // The manager is told on every change so the new cursor appears at once; a null manager is
        // skipped.
        _manager?.AdjustCursor();
        }
      }
    public string UsePointCommandLabel => "Cut it";
    public bool CanUsePoint => canUsePoint;
    public char KeyForActivation => keyForActivation;

    private readonly bool canUsePoint = false;
    private readonly char keyForActivation = 'T';

    private bool _isActive;

    public bool IsActive
      {
      get { return _isActive; }
      set
        {
        _isActive = value;
        // Forgetting the point means a point found before a toggle cannot be cut until a new hover
        // finds it again.
        _cutObject = null;
        // The button status is UI state, so it is changed through Invoke, and not at all when
        // there is no application instance.
        if (Application.Instance != null) Application.Instance.Invoke(() =>
        {
        _button.Status = _isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal;
        });
        }
      }

    public DrawCut(StatusButton b, DrawManager dm)
      {
      _button = b;
      _manager = dm;
      }

    public bool CanWorkOn(List<IMarkEx> l)
      {
      // A null list returns false and leaves any earlier _cutObject untouched.
      if (l == null) return false;
      // Only the first matching object is kept, and finding it is a side effect the mouse-down
      // handler relies on.
      _cutObject = l.Find(o => DbExtensions.IsEditable(o) && (o is TrackpointEx || o is RouteWaypointEx) && BelviVo.UI.Maps.ProjectManagerControl.CountsAsSelected(o, o.Parent()));
      return _cutObject != null;
      }

    IMarkEx _cutObject;

    public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate loc, List<IMarkEx> objects, Rubberband rb, Magnet magnet)
      {
      if (IsActive)
        {
        switch (mouse.state)
          {
          case eMouseStatus.None:
            if (CanWorkOn(objects))
              {
              // Over a cuttable point the cursor changes and the magnet snaps to that point's
              // coordinate.
              CursorName = (string)Wj.SJ0.Q903(19702);
              var location = (Coordinate)DbExtensions.Coordinate(_cutObject);
              magnet.ApplySnap(location);
              }
            else
              {
              CursorName = _defaultCursor;
              }
            return false;
          case eMouseStatus.Down:
            {
            // A mouse-down with no point found by an earlier hover does nothing.
            if (_cutObject == null) return false;

            var x = (IMarkEx)DbExtensions.Parent(_cutObject);
            IMarkEx neu;

            if (_cutObject is RouteWaypointEx)
              {
              var rx = x as RouteEx;
              if (rx == null) return false;
              CursorName = (string)Wj.SJ0.Q903(19690);
              // The undo snapshot is taken before the cut, so undoing brings back the unsplit
              // route.
              QvxApp.UndoManager.Add(x, WhatsChanging.addedOrDeleted);
              neu = (IMarkEx)TrackProzessor.Cut(rx, _cutObject.Mark as RouteWaypoint);
              // At an end point there is nothing to cut off.
              if (neu == null) return false;
              // Both halves changed shape, so each is recalculated.
              await QvxApp.CommandManager.CalculateRouteAsync(x, _manager.ReportProgress, true);
              await QvxApp.CommandManager.CalculateRouteAsync(neu, _manager.ReportProgress, true);
              }
            else if (_cutObject is TrackpointEx && x is TrackEx tx)
              {
              CursorName = (string)Wj.SJ0.Q903(19690);
              QvxApp.UndoManager.Add(x, WhatsChanging.addedOrDeleted);
              neu = TrackProzessor.Cut(tx, _cutObject.Mark as Trackpoint);
              if (neu == null) return false;
              // Only the original track is saved here, because the new part is saved below.
              QvxApp.CommandManager.SaveTrack(x, false, true);
              }
            else return false;

            neu.Save(true);
            QvxApp.MapsManager.Active.AddSelectionNow(new Selection(neu), BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
            // The new part is recorded for undo after it has been saved and shown.
            QvxApp.UndoManager.Add(neu, WhatsChanging.element);
            await QvxApp.CommandManager.UpdateAfterNew(new Selection(neu), false);
            CursorName = _defaultCursor;
            // Returning true tells the caller that the click was handled.
            return true;
            }
          default:
            // For other mouse states the cursor goes back to the default.
            CursorName = _defaultCursor;
            return false;
          }
        }
      else return false;
      }
    public Task StartAsync(List<IMarkEx> l, Rubberband rb, Magnet m, Coordinate c)
      {
      // The tool needs no setup when it starts.
      return Task.CompletedTask;
      }

    }
  }
