/*
 * Switches the app between planning modes (new route, round trip, tour download, track, waypoints,
 * drawing, map print and map export), where at most one planner control is active at a time.
 * Toolbar check buttons and context menu items call StartMode, which hides or shows the left
 * container named after the planner's control type and awaits the planner's SetActive. The static
 * fields _mode and _activePlanner hold the current state for every method here. Tour lifecycle
 * hooks close, delete or reactivate the planner when the tour it is editing changes.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using BelviVo.UI.Controls;

namespace BelviVo.Planning
{
	public partial class TourPlanning
	{
		/// <summary>
		/// Set to the last mode passed to StartMode, whether it was turning a mode on or off.
		/// </summary>
		static Mode _mode;
		/// <summary>
		/// Null whenever no planner is running; AddContextMenuItems, CloseIfActive and
		/// ReactivateIfActive branch on this.
		/// </summary>
		static ITourPlanner _activePlanner;

		static RouteWaypoint _point;

		public TourPlanning()
		{
			Wj.RJo.KP9YRz();
		}

		/// <summary>
		/// Each button passes its new checked state as active, so checking it starts the mode and
		/// unchecking it ends it.
		/// </summary>
		public static CheckButtonEx PlanNewRouteCommand = new CheckButtonEx((_) => StartMode(Mode.NewRoute, _), LanraVia.Localization.AppResources.PlanNewRoute, Keys.None, Wj.SJ0.Q903(135538), Wj.SJ0.Q903(135562), Wj.Qjd.PlanningRts);
		public static CheckButtonEx PlanNewRoundTripCommand = new CheckButtonEx((_) => StartMode(Mode.Roundtrip, _), LanraVia.Localization.AppResources.CreateRoundTrip, Keys.None, Wj.SJ0.Q903(135516), Wj.SJ0.Q903(135562), Wj.Qjd.PlanningRts);
		public static CheckButtonEx DownloadToursCommand = new CheckButtonEx((_) => StartMode(Mode.Download, _), LanraVia.Localization.AppResources.DownloadTours, Keys.None, Wj.SJ0.Q903(135604), Wj.SJ0.Q903(135562), Wj.Qjd.DownloadTours);
		public static CheckButtonEx PlanNewTrackCommand = new CheckButtonEx((_) => StartMode(Mode.NewTrack, _), LanraVia.Localization.AppResources.PlanNewTrack, Keys.None, Wj.SJ0.Q903(135634), Wj.SJ0.Q903(135562), Wj.Qjd.PlanningTrsWps);
		public static CheckButtonEx PlanNewWpsCommand = new CheckButtonEx((_) => StartMode(Mode.NewWps, _), LanraVia.Localization.AppResources.PlanNewWps, Keys.None, Wj.SJ0.Q903(135702), Wj.SJ0.Q903(135562), Wj.Qjd.PlanningTrsWps);
		public static CheckButtonEx PrintMapCommand = new CheckButtonEx((_) => StartMode(Mode.PrintMap, _), QvLoc.Resources.Resources7.r0177, CommandManager.ControlKey | Keys.P, Wj.SJ0.Q903(135722), Wj.SJ0.Q903(135742), Wj.Qjd.Print);
		public static CheckButtonEx PlanNewDrawingCommand = new CheckButtonEx((_) => StartMode(Mode.NewDrawing, _), Wj.SJ0.Q903(135658) + LanraVia.Localization.AppResources.PlanNewDrawing, Keys.None, Wj.SJ0.Q903(135674), Wj.SJ0.Q903(135562), Wj.Qjd.Drawings);
		public static CheckButtonEx ExportMapCommand = new CheckButtonEx((_) => StartMode(Mode.ExportMap, _), LanraVia.Localization.AppResources.MapExport + Wj.SJ0.Q903(346), Keys.None, Wj.SJ0.Q903(135796), Wj.SJ0.Q903(135742), Wj.Qjd.MapExport);

		/// <summary>
		/// Gives the new tour the default style, wraps it in a saved Selection with the default
		/// view model and category, and tells the command manager about it. It then adds the tour
		/// to the active map if there is one.
		/// </summary>
		internal static async Task<Selection> CreateTour(object markex)
		{
			var tour = (LanraVia.Db.IMarkEx)markex;

			DefaultStyles.ApplyDefaultStyle(tour.Mark);

			var selection = new Selection(tour);
			selection.AssignDefaultViewmodelAndCat();
			selection.Save(true);

			await QvxApp.CommandManager.UpdateAfterNew(selection, false);

			var map = QvxApp.MapsManager.ActiveInstance;
			if (map != null)
			{
				map.AddSelectionNow(selection, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
			}

			return selection;
		}

		internal static async Task StartMode(Mode mode, bool active)
		{
			// When switching straight to another mode, the previous mode is turned off first. Its
			// panel is hidden and its deactivation is awaited before the new planner takes over.
			if (active && _activePlanner != null)
			{
				await StartMode(_mode, false);
			}

			// The title is the control type's name and serves as the key of the left container to
			// show or hide. Mode.Off and any other mode without a case get an empty title.
			string title;

			switch (mode)
			{
				case Mode.NewRoute:
					title = typeof(RoutePlanningControl).Name;
					break;

				case Mode.Roundtrip:
					title = typeof(RouteRoundtripControl).Name;
					break;

				case Mode.Download:
					title = typeof(DownloadToursControl).Name;
					break;

				case Mode.NewTrack:
					title = typeof(TrackPlanningControl).Name;
					break;

				case Mode.NewWps:
					title = typeof(WpsPlanningControl).Name;
					break;

				case Mode.NewDrawing:
					title = typeof(DrawingPlanningControl).Name;
					break;

				case Mode.PrintMap:
					title = typeof(PrintMapControl).Name;
					break;

				case Mode.ExportMap:
					title = typeof(PrintMapControlExport).Name;
					break;

				default:
					title = "";
					break;
			}

			if (!active)
			{
				QvxApp.MainWindow.SetContainer(MainWindowLayoutPosition.Left, title, false);

				if (_activePlanner != null)
				{
					await _activePlanner.SetActive(false);
				}

				_activePlanner = null;
			}

			// Example: NewRoute is active and NewTrack is checked. The nested call runs with mode
			// equal to _mode, so it only hides the route panel and deactivates its planner. This
			// outer call then unchecks every button except NewTrack, including the route button.
			if (_mode != mode)
			{
				// The checked state of the button for the requested mode is left as it is.
				if (mode != Mode.NewRoute)
					PlanNewRouteCommand.CheckButton(false);
				if (mode != Mode.Roundtrip)
					PlanNewRoundTripCommand.CheckButton(false);
				if (mode != Mode.Download)
					DownloadToursCommand.CheckButton(false);
				if (mode != Mode.NewTrack)
					PlanNewTrackCommand.CheckButton(false);
				if (mode != Mode.NewWps)
					PlanNewWpsCommand.CheckButton(false);
				if (mode != Mode.NewDrawing)
					PlanNewDrawingCommand.CheckButton(false);
				if (mode != Mode.PrintMap)
					PrintMapCommand.CheckButton(false);
				if (mode != Mode.ExportMap)
					ExportMapCommand.CheckButton(false);
			}

			if (active)
			{
				ITourPlanner newPlanner = null;

				switch (mode)
				{
					case Mode.NewRoute:
						newPlanner = RoutePlanningControl.Instance;
						break;

					case Mode.Roundtrip:
						newPlanner = RouteRoundtripControl.Instance;
						break;

					case Mode.Download:
						newPlanner = DownloadToursControl.Instance as ITourPlanner;
						break;

					case Mode.NewTrack:
						newPlanner = (ITourPlanner)TrackPlanningControl.Instance;
						break;

					case Mode.NewWps:
						newPlanner = (ITourPlanner)WpsPlanningControl.Instance;
						break;

					case Mode.NewDrawing:
						newPlanner = (ITourPlanner)DrawingPlanningControl.Instance;
						break;

					case Mode.PrintMap:
						newPlanner = (ITourPlanner)PrintMapControl.Instance;
						break;

					case Mode.ExportMap:
						newPlanner = PrintMapControlExport.Instance;
						break;
				}

				// The planner is stored before the container is shown and activated, so code that
				// runs during activation already sees it.
				_activePlanner = newPlanner;

				QvxApp.MainWindow.SetContainer(MainWindowLayoutPosition.Left, title, true);

				if (_activePlanner != null)
				{
					await _activePlanner.SetActive(true);
				}
			}

			TourPlanning._mode = mode;
		}

		public static void AddContextMenuItems(object menu, object element, object progress)
		{
			// If the mark cannot be turned into a route waypoint, no item is added.
			var reportProgress = (LanraVia.ReportProgressDelegate)progress;

			RouteWaypoint rwp = ((LanraVia.Db.IMark)element).ToRwp();

			if (rwp == null)
			{
				return;
			}

			if (_activePlanner == null)
			{
				// This item first starts route planning and then adds the clicked point to the new
				// route.
				var start = new PopupMenuCommandEx(async delegate { await StartMode(Mode.NewRoute, true); await _activePlanner.AddPoint(rwp, null, reportProgress); })
				{
					Text = string.Format(LanraVia.Localization.AppResources.StartNewRouteHere, rwp.Name)
				};
				start.AllowedInitially = Wj.Qjd.EditInMap;
				(menu as Eto.Forms.MenuItemCollection).Add(new Eto.Forms.SeparatorMenuItem());
				(menu as Eto.Forms.MenuItemCollection).Add(start, 0);
				// In both branches the item is inserted at the top of the menu and the separator
				// is appended at the end.
				return;
			}

			// When some other planner is active, no item is offered.
			if (_mode != Mode.NewRoute)
			{
				return;
			}

			var point = new PopupMenuCommandEx(async delegate { await _activePlanner.AddPoint(rwp, null, reportProgress); })
			{
				Text = string.Format(LanraVia.Localization.AppResources.AppendToRoute, rwp.Name)
			};
			point.AllowedInitially = Wj.Qjd.EditInMap;

			(menu as Eto.Forms.MenuItemCollection).Add(new Eto.Forms.SeparatorMenuItem());
			(menu as Eto.Forms.MenuItemCollection).Add(point, 0);
		}

		/// <summary>
		/// If the tour being closed is the one the planner is editing, planning is turned off and
		/// the tour is deleted if it has no points. A tour that DeleteIfEmpty marked is skipped
		/// once, and the mark is cleared after every call.
		/// </summary>
		public static async Task CloseIfActive(object markex)
		{
			var tour = (LanraVia.Db.IMarkEx)markex;

			if (skipcloseifactive != tour && _activePlanner != null && _activePlanner.MarkEx.IsSame(tour))
			{
				await StartMode(Mode.Off, false);
				await DeleteIfEmpty(tour);
			}

			skipcloseifactive = null;
		}

		internal static async Task DeleteIfEmpty(object markex)
		{
			var tour = (LanraVia.Db.IMarkEx)markex;
			var tourWithPoints = tour as LanraVia.Db.IMarkWithPointsEx;

			// Only saved tours that hold points go on; a tour whose Mark.Id is 0, one without
			// points support, or one that still has points is kept.
			if (tourWithPoints == null || tour.Mark.Id == 0 || tourWithPoints.CountPoints() != 0)
			{
				return;
			}

			// Marks the tour so that the next CloseIfActive call for this same instance skips the
			// close-and-delete branch.
			skipcloseifactive = tour;
			await BelviVo.UI.Xplorer.Dialogs.Delete.POQ(tour, LanraVia.Db.DeleteMode.RouteOnly);
		}

		/// <summary>
		/// Turning the planner off and back on makes it load the same tour again.
		/// </summary>
		public static async Task ReactivateIfActive(object markex)
		{
			var tour = (LanraVia.Db.IMarkEx)markex;

			if (_activePlanner != null && _activePlanner.MarkEx.IsSame(tour))
			{
				await _activePlanner.SetActive(false);
				await _activePlanner.SetActive(true);
			}
		}


		/// <summary>
		/// Compared by reference in CloseIfActive, so only the exact instance passed to
		/// DeleteIfEmpty is skipped.
		/// </summary>
		static LanraVia.Db.IMarkEx skipcloseifactive;

		/// <summary>
		/// Builds a toolbar with a single menu button, whose only item ends planning through
		/// StartMode(Mode.Off, false), which hides the container and unchecks every planning
		/// button.
		/// </summary>
		internal static Eto.Forms.Control CreateToolbar(object draw)
		{
			var burgerbutton = BelviVo.UI.Controls.ToolbarExExtensions.CreateButton(draw, "", Wj.SJ0.Q903(130692), null);
			burgerbutton.Click += (_, __) => { 
				var menu = new ContextMenuEx();
				var i1 = new Eto.Forms.ButtonMenuItem { Text = LanraVia.Localization.AppResources.CloseButton };
				i1.Click += delegate { StartMode(Mode.Off,false); };
				menu.Items.Add(i1);
				menu.ShowItems(burgerbutton);
			};
			
			return new BelviVo.UI.Controls.GroupedButtonToolbar(0.85f, new Eto.Forms.Control[] { burgerbutton });
		}
	}
}
