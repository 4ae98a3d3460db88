/*
 * A route-planning panel, created once and reused, that builds a new route when activated, then
 * shows its details and switches the main window's center to the map. Added points go to that
 * route, which is recalculated each time. On deactivation it saves the route's profile back to the
 * navigation settings, drops the route if it is empty and restores the previous layout. AddPoint
 * relies on SetActive(true) having set MarkEx first.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Maps.MapHelpers;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;
using System;
using System.Threading.Tasks;

namespace BelviVo.Planning
{
    /// <summary>
    /// Die Planung von Routen und die Anzeige des Routen-Details im Map- oder aber im Xplorer-Fenster
    /// </summary>
    public class RoutePlanningControl : TableLayout, IControl, ITourPlanner
    {
        static RoutePlanningControl _instance = null;
        /// <summary>
        /// Created on first access; later calls return the same panel.
        /// </summary>
        public static RoutePlanningControl Instance => _instance != null ? _instance : _instance = new RoutePlanningControl();

        /// <summary>
        /// Displays and edits the details of a route
        /// </summary>
        DetailsControl _details;

        public IMarkEx MarkEx
        {
            get => _markEx;
            private set => _markEx = value;
        }
        IMarkEx _markEx;

        MainWindowLayoutCenterMapOrDb _centerMapOrDb;

        int _uniqueId;
        string _title;
        int _order;

        public string Typename => nameof(RoutePlanningControl);
        public string AddCommandText => AppResources.AddToRoute;
        public string AddCommandIcon => "";

        public async Task AddPoint(IMarkPoint point, Action<Selection> afterundoaction, ReportProgressDelegate progress)
        {
            // After an undo, MarkEx follows the first item of the restored selection; if that item
            // is not a RouteEx, MarkEx becomes null.
            Action<Selection> postprocessate = (Selection s) =>
            {
                MarkEx = s.MarkExFirstItem as RouteEx;
                afterundoaction?.Invoke(s);
            };

            // The route is registered with the undo manager before the point is added.
            QvxApp.UndoManager.Add(MarkEx, WhatsChanging.Route, postprocessate);
            (MarkEx as IMarkWithPointsEx).AddPoint((IMarkPoint)point, Int32.MaxValue);
            await QvxApp.CommandManager.CalculateRouteAsync(MarkEx, progress, false);
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // The new route's profile is built from the current navigation settings, which the
                // deactivation branch updates from the last route's profile.
                MarkEx = new RouteEx(new Route { Name = AppResources.TextNewRoute, Profile = new Profile(QvxApp.Settings.Navi.ProfileFlags, QvxApp.Settings.Navi.RouterDb, QvxApp.Settings.Navi.Truck) }, null);
                (MarkEx as RouteEx).TourPlanner = this;
                Selection selection = await TourPlanning.CreateTour(MarkEx);
                await _details.ShowDetails(selection, typeof(RouteEx));
                QvxApp.MainWindow.ChangeCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                await _details.CloseDetails();
                // The profile is read before DeleteIfEmpty and before MarkEx is cleared.
                Profile profile = (MarkEx.Mark as Route).Profile;
                QvxApp.Settings.Navi.SetDataFromProfile(profile);
                await TourPlanning.DeleteIfEmpty(MarkEx);
                (MarkEx as IMarkWithPointsEx).TourPlanner = null;
                MarkEx = null;
                QvxApp.MainWindow.RestoreCenterLayout();
            }

            // Each step of this chain tolerates null, so nothing is drawn when no map is active or
            // the command result is not an IMapControlQvx1.
            MapControlWithToolbar mm = QvxApp.MapsManager.ActiveInstance;
            object wasiM = mm == null ? null : mm._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm);
            IMapControlQvx1 mc = wasiM as IMapControlQvx1;
            DrawManager d = mc?.DrawInMap;
            d?.AppendPoints(active, this);
        }

        #region Implementation of IControl

        public int UniqueId
        {
            get => _uniqueId;
            private set => _uniqueId = value;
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

        public void ActiveChanged(bool isActive)
        {
        }

        public Task Init(UID uid)
        {
            return Task.CompletedTask;
        }

        public void SetFocus()
        {
        }

        public RoutePlanningControl()
        {
            _uniqueId = DbExtensions.NewNextID;
            // The detail panel is the only row and takes all extra height.
            _details = ((XplorerManager)QvxApp.XplorerManager).InfoDialogs.CreateEmptyDetail(AppResources.PlanNewRoute);
            Rows.Add(new TableRow((TableCell)_details) { ScaleHeight = true });
        }
        readonly UID _content;

        #endregion
    }
}
