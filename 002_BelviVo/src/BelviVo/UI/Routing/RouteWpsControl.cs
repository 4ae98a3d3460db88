/*
 * Builds and runs the panel that lists a route's waypoints (stations), with a tools expander and,
 * for roundtrip planners, a form for generating a roundtrip. Create must run first, because it
 * builds _stations and expStations, which SelectionChanged and UpdateCollection then use.
 * SelectionChanged stores the current selection, and UpdateCollection rebuilds the grid from that
 * route's waypoints. Buttons, context-menu actions, paste and drag-drop all change rte.RWPs
 * directly, then refresh the grid and call OnPointsChanged. OnPointsChanged raises a one-shot flag
 * and asks the owning RouteControl to recalculate; UpdateAfterRetainCheck reads and clears that
 * flag.
 */
using LanraVia.DragDrop;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Planning;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.Dems;
using Rename = LanraVia.Db.Rename;

namespace BelviVo.UI.Routing
{
    public partial class RouteWpsControl : IDragDrop, IPresenterExtra
    {
        /// <summary>
        /// Grid of stations; each row is an RwpTreeGridItem wrapping a RouteWaypointEx, whose
        /// MarkEx feeds selections and commands.
        /// </summary>
        ListPresenter _stations;
        ExpanderEx expStations;
        /// <summary>
        /// Set by OnPointsChanged and cleared by UpdateAfterRetainCheck, so each batch of edits is
        /// reported exactly once.
        /// </summary>
        bool _pointsChanged;
        /// <summary>
        /// Latest selection from SelectionChanged; most handlers read element 0 as a RouteEx, so
        /// they expect one route to be selected.
        /// </summary>
        Selection _selection;
        ExpanderEx expTools;
        ExpanderEx expRoundtrip;
        RouteControl _routeControl;
        /// <summary>
        /// Fixed once in Create from the planner type; when true, the grid shows only the first
        /// waypoint, which is the roundtrip start.
        /// </summary>
        bool _roundTrip;
        public RouteWpsControl(RouteControl routeControl)
        {
            _routeControl = routeControl;
        }

        /// <summary>
        /// Returns false without touching commands when the grid lacks focus, so another control
        /// can update them instead. Otherwise it wraps the selected rows' marks in a Selection and
        /// refreshes command states from it.
        /// </summary>
        internal bool UpdateButtons()
        {
            if (!_stations.HasFocus) return false;

            var selection = new Selection(_stations.SelectedItems.Select(i => (i as RwpTreeGridItem).MarkEx));
            QvxApp.CommandManager.UpdateCommands(selection, null, SelectionCreator.FromRouteStations);
            return true;
        }

        public void Create(TableLayout tl, Control extra)
        {
            // Takes the first item of the details selection as a RouteEx; a null TourPlanner
            // selects the plain-route layout below.
            ITourPlanner tp = (_routeControl._details._selection.MarkExFirstItem as RouteEx).TourPlanner;
            _roundTrip = tp is RouteRoundtripControl;

            var toolsstatus = new ReportProgressControl(false, false, false);
            var buttonSize = new Size(160, 23);

            var renameRoute = new Wj.IFu { Text = Wj.SJ0.Q903(153004), ToolTip = AppResources.RenameRouteHint, Size = buttonSize };
            renameRoute.Click += RenameRoute_Click;
            var renumber = new Wj.IFu { Text = AppResources.RenumberPoints, ToolTip = AppResources.RenumberPointsHint };
            renumber.Click += Rename_Click;
            var revert = new Wj.IFu { Text = AppResources.RouteRevert, Size = buttonSize };
            revert.Click += Revert_Click;
            var optimize = new Wj.IFu { Text = AppResources.RouteOptimize + Wj.SJ0.Q903(153036), ToolTip = AppResources.RouteOptimizeHint, Size = buttonSize };
            optimize.Click += (sender, e) => OptimizeRoute(toolsstatus);
            var saveTrack = new Wj.IFu { Text = AppResources.TextSaveTrack, Size = buttonSize };
            saveTrack.Click += SaveTrack_Click;
            var elevationonlineButton = new GetElevationButton();
            elevationonlineButton.OnGetElevationsClicked += (sender, e) => GetElevations(elevationonlineButton);

            expTools = new ExpanderEx(Wj.SJ0.Q903(153058), false, true);
            expTools.Header = AppResources.TextTools;
            // Rename, renumber, optimize, elevation and save-track appear only when this version
            // check passes; otherwise only revert and the progress control are shown.
            if (QvxApp.ActualVersion.y1hd(Wj.Qjd.PlanningRtsEx))
                expTools.Content = StandardLayouts.VerticalMargin(StandardLayouts.CenterVertical(renameRoute, renumber), revert, optimize, elevationonlineButton, saveTrack, toolsstatus, new Padding(0));
            else
                expTools.Content = StandardLayouts.VerticalMargin(revert, toolsstatus, new Padding(0));

            _stations = new ListPresenter(SelectionCreator.FromRouteStations, this, this, true, true, true, null, null)
            {
                Width = 250, ShowHeader = true, SetCursorOnDoubleClick = true,
            };
            GridColumn column = PresenterExtensions.ImageTextIconNameColumn;
            column.HeaderText = _roundTrip ? AppResources.NaviStartpoint : AppResources.NaviStations;
            _stations.Columns.Add(column);

            Control stationsLayout = StandardLayouts.VerticalMargin(_stations, null, new Padding(0));
            Control roundtripLayout = null;
            if (_roundTrip)
            {
                // Distance is entered in kilometres: default 100, range 1 to 1000, step 1;
                // CreateRoundtrip converts it to metres.
                var distance = new LabelNumericStepper(AppResources.TextLength + Wj.SJ0.Q903(153088), 100d, 1d, 1000d, 1d, 0, 0, "", 0, null);
                var direction = new CircleStepper("", 0d, 0, 70) { Enabled = false, PrintCOurse = false };
                var chkDirection = new CheckBox { Text = AppResources.TextDirectionCardinal };
                // The direction stepper starts disabled and follows the checkbox, so a course is
                // only chosen when a cardinal direction is requested.
                chkDirection.CheckedChanged += (sender, e) => direction.Enabled = chkDirection.Checked.Value;
                var create = new Wj.IFu { Text = AppResources.TextCreate };
                create.Click += (sender, e) => CreateRoundtrip(distance, chkDirection, direction);
                roundtripLayout = StandardLayouts.VerticalMargin(stationsLayout, distance, StandardLayouts.CenterVertical(chkDirection, direction), create, new Padding(0));
            }

            // Without a planner, the stations sit in a collapsible expander placed after extra.
            // With a planner, expStations is still created but never added to the table, so
            // SelectionChanged can set its Enabled and Expanded state safely while the plain or
            // roundtrip layout is shown instead.
            if (tp == null)
            {
                expStations = new ExpanderEx(Wj.SJ0.Q903(153112), false, true)
                {
                    Header = new Label { Text = AppResources.TextDbRouteWPs },
                    Content = stationsLayout
                };
                tl.Rows.Add(extra);
                tl.Rows.Add(expStations);
            }
            else
            {
                expStations = new ExpanderEx("Stations", true, true);
                tl.Rows.Add(_roundTrip ? roundtripLayout : stationsLayout);
                tl.Rows.Add(extra);
            }

            tl.Rows.Add(expTools);
        }

        /// <summary>
        /// Needs at least one waypoint and keeps only the first, as the start. All other waypoints
        /// are dropped. Example: distance 25 gives TotalMeters 25000. Course is direction+1 when
        /// the checkbox is ticked, so a chosen 0 becomes 1 and stays distinct from the unticked
        /// value 0. The recalculation is asked to keep the current position.
        /// </summary>
        private void CreateRoundtrip(LabelNumericStepper distance, CheckBox chkDirection, CircleStepper direction)
        {
            RouteEx rte = _selection[0] as RouteEx;
            if (rte.RWPs.Count == 0)
            {
                Helper.Message(AppResources.RoundtripNoStart, MessageBoxType.Information);
                return;
            }
            RouteWaypoint start = rte.RWPs[0];
            start.IsStartpointRoundtrip = true;
            start.TotalMeters = distance.Value * 1000d;
            start.Course = chkDirection.Checked.Value ? direction.Value + 1d : 0d;
            rte.RWPs = new List<RouteWaypoint> { start };
            OnPointsChanged(true);
        }

        private async void GetElevations(GetElevationButton elevationonlineButton)
        {
            // The undo snapshot is taken before the fetch, so the old elevations can be restored.
            // The route is saved only when the fetch reports success, but the details are
            // refreshed either way.
            QvxApp.UndoManager.Add(_routeControl._details._selection, WhatsChanging.Points, null);
            if (await elevationonlineButton.GetElevations(_routeControl._details._selection))
                _routeControl._details.Save(true, true);
            _routeControl._details.RefreshDetails();
        }

        /// <summary>
        /// Returns true once after any points change, then false until OnPointsChanged runs again.
        /// </summary>
        public bool UpdateAfterRetainCheck()
        {
            if (!_pointsChanged) 
                return false;
            _pointsChanged = false;
            return true;
        }
        public void SelectionChanged(Selection selection)
        {
            _selection = selection;
            // Stations can only be edited for a single selection; otherwise the expander is
            // disabled and collapsed.
            expStations.Enabled = _selection.IsSingle;
            if (!expStations.Enabled)
                expStations.Expanded = false;
            UpdateCollection();
        }

        private void UpdateCollection()
        {
            if (_selection.IsSingle)
            {
                RouteEx routeex = _selection[0] as RouteEx;
                // Only waypoints with IsRelevant set are listed, each wrapped together with its
                // owning route.
                IEnumerable<RwpTreeGridItem> items = routeex.RWPs.Where(rwp => rwp.IsRelevant)
                    .Select(r => new RwpTreeGridItem(new RouteWaypointEx(r, routeex)));
                if (_roundTrip)
                    items = items.Take(1);

                _stations.DataStore = new TreeGridItemCollection(items);
            }
            else
                _stations.Clear();

            ResizeListBox();
        }
        /// <summary>
        /// Row height is clamped to 15–25. The height is (count+1)×row, clamped to 100–300.
        /// Example: 5 points at 20 gives 120; 20 points gives 420, which is cut to 300. A null
        /// DataStore gives 0, which is raised to 100.
        /// </summary>
        private void ResizeListBox()
        {
            int item_h = _stations.RowHeight;
            HelperX.Clip(ref item_h, 15, 25);
            int items = (_stations.DataStore == null) ? 0 : _stations.DataStore.Count * item_h + item_h;
            HelperX.Clip(ref items, 100, 300);
            _stations.Size = new Size(250, items);
        }

        bool IDragDrop.AllowInsert => true;

        DropAction IDragDrop.DropAllowSelection(Selection source, IMarkEx before, DropAction performedAction)
        {
            // Paste and drop are judged against the current route as the target.
            RouteEx rte = _selection[0] as RouteEx;
            return CopyPasteSelections.CanPaste(source, new Selection(rte), performedAction);
        }

        /// <summary>
        /// Each point is either copied (when the action is Copy) or moved. insertindex advances
        /// only after a successful insert, so the points keep their source order. The grid is
        /// refreshed and a recalculation requested only if at least one point was added.
        /// </summary>
        async Task IDragDrop.DropSelection(Selection source, IMarkEx before, DropAction action, int insertindex)
        {
            RouteEx rte = _selection[0] as RouteEx;

            int added = 0;
            foreach (var quad in source)
                if (rte.InsertOrMove(quad.Mark, insertindex, action == DropAction.Copy, out bool couldAdd))
                {
                    added++;
                    insertindex++;
                }

            if (added>0)
            {
                UpdateCollection();
                OnPointsChanged();
            }
        }

        /// <summary>
        /// Dropping files on the station list is never accepted; DropFiles below therefore does
        /// nothing.
        /// </summary>
        DropAction IDragDrop.DropAllowFiles(string[] files, LanraVia.Db.IMarkEx before)
        {
            return DropAction.None;
        }

        Task IDragDrop.DropFiles(string[] files, LanraVia.Db.IMarkEx before)
        {
            return Task.Run(() => { });
        }


        /// <summary>
        /// When a row was clicked, the menu is replaced by actions on the selected points. Paste is
        /// always appended at the end.
        /// </summary>
        void IPresenterExtra.ContextmenuOpening(MenuItemCollection menu, ListPresenterItem data)
        {
            if (data != null)
            {
                var selectedpoints = new Selection(_stations.SelectedItems.Select(i => (i as RwpTreeGridItem).MarkEx));

                var renumber = new ButtonMenuItem { Text = Wj.SJ0.Q903(153146) + selectedpoints.ToString().Ellipse(40, false, true), Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(28512), 0, 2) };
                // Renumbering opens the detail dialog for the selected points, with
                // OnPointsRenumbered as its callback to refresh the grid and recalculate
                // afterwards.
                renumber.Click += (sender, e) =>
                    QvxApp.XplorerManager.InfoDialogs.CreateDetail(selectedpoints, OnPointsRenumbered, null, null, null, null, _routeControl._details);

                var delete = new ButtonMenuItem { Text = AppResources.AppBarDeleteButtonText, Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(146192), 0, 2) };
                delete.Click += (sender, e) => DeletePoints(selectedpoints);

                var zoomIn = new ButtonMenuItem { Text = AppResources.TextZoomInMap, Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(1212), 0, 2) };
                zoomIn.Click += (sender, e) =>
                    QvxApp.MapsManager.Active._mapControlQvm3.CurrentVisibleMapDetail = selectedpoints.BoundingBox;

                var showInMap = new ButtonMenuItem { Text = AppResources.TextShowInMap, Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(140844), 0, 2) };
                showInMap.Click += (sender, e) =>
                    QvxApp.MapsManager.Active._mapControlQvm3.Center = selectedpoints.Startpoint;

                menu.Clear();
                menu.Add(renumber);
                menu.Add(new SeparatorMenuItem());
                menu.Add(showInMap);
                menu.Add(zoomIn);
                menu.Add(new SeparatorMenuItem());
                menu.Add(delete);
                menu.Add(new SeparatorMenuItem());
            }

            // Paste is enabled only when the clipboard selection may be moved into this route.
            bool can_paste = ((IDragDrop)this).DropAllowSelection(CopyPasteSelections.SourceSelection, null, DropAction.Move) == DropAction.Move;
            var paste = new ButtonMenuItem { Text = AppResources.AppBarPaste, Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(140754), 0, 2), Enabled = can_paste };
            paste.Click += Paste_Click;
            menu.Add(paste);
        }

        void IPresenterExtra.GotFocus()
        {
        }

        bool IPresenterExtra.ProcessDoubleClick()
        {
            return false;
        }

        Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Marks the points as changed before starting the asynchronous recalculation;
        /// retainPosition is passed straight through.
        /// </summary>
        void OnPointsChanged(bool retainPosition=false)
        {
            _pointsChanged = true;
            _routeControl.RecalcAsync(retainPosition);
        }

        /// <summary>
        /// Dialog callback after renumbering: rebuilds the rows, since names changed, then requests
        /// a recalculation.
        /// </summary>
        private void OnPointsRenumbered(Selection selection)
        {
            UpdateCollection();
            OnPointsChanged();
        }

        private void DeletePoints(Selection selectedpoints)
        {
            RouteEx rte = _selection[0] as RouteEx;
            foreach (var point in selectedpoints)
                rte.RWPs.Remove(point.Mark as RouteWaypoint);
            UpdateCollection();
            OnPointsChanged();
        }

        /// <summary>
        /// Pastes the clipboard selection as a move, using the same path as drag-drop.
        /// </summary>
        private void Paste_Click(object sender, EventArgs e)
        {
            ((IDragDrop)this).DropSelection(CopyPasteSelections.SourceSelection, null, DropAction.Move, 99999);
        }

        private void Revert_Click(object sender, EventArgs e)
        {
            // Every selected route is reverted, not just the first, before the grid and route are
            // recalculated.
            foreach (RouteEx rte in _selection)
                rte.RevertPoints();
            UpdateCollection();
            OnPointsChanged();
        }

        /// <summary>
        /// Names each route "first waypoint" joined to "last waypoint" by HelperX.AddToString with
        /// a separator. Routes whose first waypoint has no name are skipped. The undo entry is
        /// recorded before any name changes.
        /// </summary>
        private void RenameRoute_Click(object sender, EventArgs e)
        {
            QvxApp.UndoManager.Add(_selection, WhatsChanging.Name, null);
            foreach (RouteEx rte in _selection)
            {
                string name = rte.RWPs.FirstOrDefault()?.Name;
                if (string.IsNullOrEmpty(name))
                    continue;
                string last = rte.RWPs.LastOrDefault()?.Name;
                HelperX.AddToString(ref name, Wj.SJ0.Q903(8966), last);
                rte.Mark.Name = name;
                rte.Save(false);
            }
            _routeControl._details.RefreshDetails();
            QvxApp.CommandManager.UpdateAfterChange(_selection, null, WhatsChanging.Name);
        }

        private async void SaveTrack_Click(object sender, EventArgs e)
        {
            // Converts the selected routes into a track, passing int.MaxValue. The detail dialog
            // opens only if a track came back.
            Selection track = await TrackProzessor.ToTrack(_selection, int.MaxValue);
            if (track.Count > 0)
            {
                DefaultTables.AssignDefaultViewmodelAndCat(track);
                QvxApp.XplorerManager.InfoDialogs.CreateDetail(track, null, null, null, null, null, null);
            }
        }

        /// <summary>
        /// Records an undo snapshot of the points, then renames each selected route's waypoints
        /// with a new Rename instance.
        /// </summary>
        private void Rename_Click(object sender, EventArgs e)
        {
            QvxApp.UndoManager.Add(_selection, WhatsChanging.Points, null);
            foreach (var i in _selection)
            {
                Rename.RenameSelection(((RouteEx)i).RWPs, new Rename());
            }
            UpdateCollection();
            OnPointsChanged();
        }
    }
}
