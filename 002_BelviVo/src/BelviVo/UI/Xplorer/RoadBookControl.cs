/*
 * Shows the selected route's waypoints as a tree in a lazily built tab page, using the navigation
 * result's directions when it succeeded and the route's own waypoints otherwise. The content is
 * built on first load through CreateContentFunc, after which both loading and later tab selection
 * refresh the list. Relevant waypoints become top-level rows, and the waypoints that follow them
 * nest as their children. ShowRoadbook builds a text version of the same list for a dialog,
 * carrying distance between lines in _lasttd.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi.Profiles;
using BelviVo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Xplorer
{
  public class RoadbookControl : LazyTabPage, IDetails
  {
    private ListPresenter _stations;
    private DetailsControl _details;

    public RoadbookControl(DetailsControl details)
    {
      _details = details;
      _isScrollable = false;

      CreateContentFunc = CreateContent;
      Text = "Roadbook";
      }


    List<Command> IDetails.ToolbarCommands
    {
      get { return new List<Command>(); }
      }


    internal override void LazyLoad()
    {
      base.LazyLoad();
      Refresh();
      }


    internal override void TabSelected()
    {
      base.TabSelected();
      if (NeedRefresh)
        Refresh();
      }


    public void Refresh()
    {
      // _stations exists only after CreateContent has run, so Refresh does nothing until the lazy
      // load has happened.
      if (NeedLazyLoad) return;

      TreeGridItemCollection items = new TreeGridItemCollection();

      var item = _details._selection;
      // Without a single selected route, the list is emptied and disabled rather than left showing
      // a stale route.
      if (!item.IsSingle)
        {
        _stations.Enabled = false;
        _stations.DataStore = items;
        return;
        }

      _stations.Enabled = true;

      var route = (RouteEx)item.MarkExFirstItem;

      TreeGridItem previous = null;
      var navi = route.Navi;
      var ok = navi.Status.ResultOk;
      var list = ok ? navi.ResultDirectons : route.RWPs;

      foreach (var i in list)
        {
        var waypoint = new RwpTreeGridItem(new RouteWaypointEx(i, route));
        // The first waypoint always opens a top-level row, so later rows always have a parent.
        // Example: relevant A, non-relevant B and C, relevant D give A with children B and C, then
        // D.
        if (i.IsRelevant || previous == null)
          {
          previous = waypoint;
          items.Add(waypoint);
          }
        else
          {
          (previous.Children as TreeGridItemCollection).Add(waypoint);
          previous.Expanded = true;
          }
        }

      _stations.DataStore = items;

      }


    void ShowRoadbook(object sender, EventArgs e)
      {
      var item = _details._selection;
      var route = (RouteEx)item.MarkExFirstItem;

      List<RouteWaypoint> directions;
      if (route.Navi.Status.ResultOk)
        directions = route.Navi.ResultDirectons;
      else
        directions = route.RWPs;

      // Resetting here makes the first offroad line's leg distance equal its total distance.
      _lasttd = 0;

      var mes = route.Mark.Name;
      HelperX.AddLine(ref mes, route.Profile.ToString());
      HelperX.AddLine(ref mes, route.Mark.Summary);

      foreach (var i in directions)
        HelperX.AddLine(ref mes, FormatWaypoint(i, route.Profile.IsOffroad));

      MessageInfoDialog.Show(mes, "Roadbook from" + route.Mark.Name);
      }


    string FormatWaypoint(RouteWaypoint wp, bool offRoad)
      {
      string sep = ", ";

      // On-road lines give position, total distance, duration and info. Offroad lines add the
      // name, the leg distance since the previous line and the course.
      if (!offRoad)
        return wp.Pos + sep + Units.ToStringDist(wp.TotalMeters, false, false, false, false) + sep + Units.ToStringDuration(wp.TotalSeconds, true) + sep + wp.Info;

      var dif = Units.ToStringDist(wp.TotalMeters - _lasttd, false, false, false, false);
      var line = wp.Pos + sep + wp.Name + sep + Units.ToStringDist(wp.TotalMeters, false, false, false, false) + sep + dif + sep + Units.ToStringCourse(wp.Course) + sep + wp.Info;
      // Leg distances assume calls in waypoint order. For example, totals of 100 m and then 250 m
      // give legs of 100 m and 150 m.
      _lasttd = wp.TotalMeters;
      return line;
      }

    double _lasttd;


    Control CreateContent()
      {
      _status = new ReportProgressControl(false, false, false);

      _stations = new ListPresenter(SelectionCreator.All) { ShowHeader = true, SetCursorOnDoubleClick = true, AllowMultipleSelection = true };

      _stations.Columns.Add(PresenterExtensions.ImageTextIconNameColumn);
      _stations.Columns.Add(PresenterExtensions.TotalDistColumn);
      _stations.Columns.Add(PresenterExtensions.TotalTimeColumn);
      _stations.Columns.Add(PresenterExtensions.CommentColumn);

      var layout = new TableLayout() { Padding = 6, Spacing = new Size(3, 3) };
      layout.Rows.Add(_stations);

      return layout;
      }


    ReportProgressControl _status;


    /// <summary>
    /// The tab edits nothing, so there are no changes to save.
    /// </summary>
    public void SaveChanges(ref WhatsChanging waswannich)
      {
      }
}

public class RwpTreeGridItem : ListPresenterItem
{
    public RwpTreeGridItem(IMarkEx markEx) : base(markEx)
    {
    }

    protected override Image Icon
    {
        get
        {
            // Each row's icon comes from its waypoint's mark.
            return (Image)GridImages.GetImageForMark(MarkEx.Mark);
        }
    }
}
}
