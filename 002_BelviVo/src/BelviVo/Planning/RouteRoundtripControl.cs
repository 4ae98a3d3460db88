/*
 * Hosts a details panel and acts as the tour planner for one roundtrip route at a time.
 * SetActive(true) creates a new route with the stored roundtrip profile, makes this control its
 * planner, shows its details and switches the centre layout to the map. SetActive(false) reverses
 * this: it saves the route's profile flags to settings, deletes the route if empty and detaches
 * it. AddPoint needs an active route in MarkEx, so it must follow SetActive(true). Both SetActive
 * branches end by telling the active map's draw manager to show or hide this planner's points.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using System;

namespace BelviVo.Planning
{
	// Dummy impl to just use the UI
	public class RouteRoundtripControl : Eto.Forms.TableLayout, BelviVo.UI.IControl, LanraVia.Db.ITourPlanner
	{
		// Stuff for IControl
		static RouteRoundtripControl _instance;
		/// <summary>
		/// Creates one shared instance on first read and returns that same instance afterwards.
		/// </summary>
		public static RouteRoundtripControl Instance
		{ get { if (_instance == null) _instance = new RouteRoundtripControl(); return _instance; } }

		DetailsControl _details;
		IMarkEx _markex;
		int _unique_id;
		string _title;
		int _order;
		readonly UID _content;

		public IMarkEx MarkEx
		{
			get => _markex;
			private set
			{
				_markex = value;
			}
		}

		public RouteRoundtripControl()
		{
			// Each instance takes its id from DbExtensions.NewNextID when constructed.
			_unique_id = DbExtensions.NewNextID;
			_details = (DetailsControl)QvxApp.XplorerManager.InfoDialogs.CreateEmptyDetail(LanraVia.Localization.AppResources.RoundtripHint1);
			this.Rows.Add(new Eto.Forms.TableRow(_details) { ScaleHeight = true });
		}

		public string Typename => nameof(RouteRoundtripControl);
		public string AddCommandText => LanraVia.Localization.AppResources.RoundtripSetStart;
		public string AddCommandIcon => LanraVia.Localization.IconResources.ICO_ROUTEPOINTADD;

		/// <summary>
		/// Hand over a new item to add to this roundtrip
		/// 
		/// </summary>
		public async System.Threading.Tasks.Task AddPoint(IMarkPoint point, Action<Selection> afterundoaction, LanraVia.ReportProgressDelegate progress)
		{
			// Create new as undoable command
			QvxApp.UndoManager.Add(MarkEx, WhatsChanging.Mark, (s) =>
			{
				// The undo callback restores MarkEx from the selection's first item; if that item
				// is not a RouteEx, the cast leaves MarkEx null.
				MarkEx = s.MarkExFirstItem as LanraVia.Db.RouteEx;
				afterundoaction?.Invoke(s);
			});

			// Add to roundtrip (Route)
			(this.MarkEx as IMarkWithPointsEx).ClearPoints();
			(this.MarkEx as IMarkWithPointsEx).AddPoint(point, int.MaxValue);
			// The route is recalculated after its points were cleared, so it is computed from the
			// single point just added.
			await QvxApp.CommandManager.CalculateRouteAsync(this.MarkEx, progress, false);
		}

		public async System.Threading.Tasks.Task SetActive(bool active)
		{
			if (active)
			{
				// Start a new one so that we can create an undo action, once its first point is set
				var route = new LanraVia.Db.Route() { Name = LanraVia.Localization.AppResources.TextNewRoundtrip };
				// The flags come from settings, so a new roundtrip reuses the profile flags saved
				// when the previous one was deactivated.
				route.Profile = new LanraVia.Navi.Profiles.Profile(((NaviSettings)QvxApp.Settings.Navi).RoundtripProfileFlags, "", (LanraVia.Navi.Profiles.Truck)null);
				var routeEx = new LanraVia.Db.RouteEx(route, null);
				routeEx.TourPlanner = this;
				MarkEx = routeEx;

				var selection = await TourPlanning.CreateTour(MarkEx);
				await _details.ShowDetails(selection, typeof(RouteRoundtripControl));

				QvxApp.MainWindow.ChangeCenterLayout(BelviVo.UI.MainWindowLayoutCenterMapOrDb.Map);
			}
			else
			{
				// MarkEx must still hold the route from SetActive(true), because the profile is
				// read from it.
				await _details.CloseDetails();

				// Set Default Profile
				var profile = (MarkEx.Mark as LanraVia.Db.Route).Profile;
				((NaviSettings)QvxApp.Settings.Navi).RoundtripProfileFlags = (int)profile.Flags;

				await TourPlanning.DeleteIfEmpty(MarkEx);

				(MarkEx as LanraVia.Db.RouteEx).TourPlanner = null;
				MarkEx = null;

				QvxApp.MainWindow.RestoreCenterLayout();
			}

			// Refresh Map
			var map = QvxApp.MapsManager.ActiveInstance;
			// If there is no active map or no draw control, ds stays null and the points are not
			// redrawn.
			var draw = map?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as SylaNor.Maps.IMapControlQvx1;
			var ds = (SylaNor.Maps.World.Draw.DrawManager)draw?.DrawInMap;
			ds?.AppendPoints(active, this);
		}

		public int UniqueId
		{
			get => _unique_id;
			private set => _unique_id = value;
		}

		public string Title
		{
			get => _title;
			set => _title = value;
		}

		public int Order
		{
			get => _order;
			set => _order = value;
		}

		public UID Content => _content;

		public void Close()
		{
		}

		public void ActiveChanged(bool active)
		{
		}

		/// <summary>
		/// Completes at once without using content.
		/// </summary>
		public System.Threading.Tasks.Task Init(UID content)
		{
			return System.Threading.Tasks.Task.CompletedTask;
		}

		public void SetFocus()
		{
		}
	}

}
