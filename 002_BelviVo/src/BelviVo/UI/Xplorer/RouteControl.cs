/*
 * Lazily builds and drives a route tab for the routes in the details selection. The tab holds a
 * status line, a panel of alternative-route radio buttons, a recalc button with an automatic
 * checkbox, the routing parameter editor and the waypoint list. Profile changes, the checkbox and
 * the button all lead into CalcAsync, which checks licenses, calculates the route and rebuilds the
 * alternatives panel. _geometryChanged collects changes from calculations, alternative picks and
 * waypoint edits, and SaveChanges reports them through the WhatsChanging bits. Refresh and
 * SaveChanges do nothing until lazy loading has created the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using WC = LanraVia.Localization.AppResources;
using LanraVia.Db;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.UI.Routing;

namespace BelviVo.UI.Xplorer
{
    public class RouteControl : LazyTabPage, IDetails
    {
        private ReportProgressControl _status;
        private RoutingParameterControl _parameter;
        private RouteWpsControl _rwpsControl;
        private RouteEx _routex;
        internal DetailsControl _details;
        private Button _recalcButton;
        private LabelCheckbox _chkAutorecalc;
        private Panel _alternativeRoutesSelectorPanel;
        /// <summary>
        /// Set to true after a successful calculation, an alternative-route pick or a waypoint
        /// edit, and read by SaveChanges to report a geometry change.
        /// </summary>
        private bool _geometryChanged;
        public RouteControl(DetailsControl parent)
        {
            Text = WC.TextDbRoute;
            _details = parent;
            _isScrollable = true;
            // Runs only on lazy load, so every control field stays null until then; this is why
            // Refresh and SaveChanges check NeedLazyLoad first.
            CreateContentFunc = () =>
            {
                _status = new ReportProgressControl(false, false, false) { Width = 350 };
                _recalcButton = new Button() { Text = WC.RouteRecalc };
                _recalcButton.Click += RecalcButton_Click;

                _chkAutorecalc = new LabelCheckbox(WC.TextAutomatic);
                _chkAutorecalc.OnNewValue += _chkAutorecalc_OnNewValue;

                // Roundtrip options are offered only when the first selected route's tour planner
                // is a RouteRoundtripControl.
                bool allowroundtrip = (_details._selection.MarkExFirstItem as RouteEx).TourPlanner is RouteRoundtripControl;

                // RouteEditor
                _parameter = new RoutingParameterControl(allowroundtrip);
                _parameter.OnParameterChanged += ProfileChanged;

                // ListControl with Waypoints, Button left
                _rwpsControl = new RouteWpsControl(this);

                // Alternative routes selector panel
                _alternativeRoutesSelectorPanel = new Panel() { };

                var Layout = new TableLayout() { Padding = 0, Spacing = new Size(3, 6) };
                Layout.Rows.Add(new TableRow(_status));
                Layout.Rows.Add(new TableRow(_alternativeRoutesSelectorPanel));
                Layout.Rows.Add(new TableRow(StandardLayouts.CenterVertical(_recalcButton, _chkAutorecalc)));
                // The waypoint control adds its own rows, including the parameter control, to the
                // same layout; the null row after it takes the remaining height so the rows above
                // stay packed at the top.
                _rwpsControl.Create(Layout, _parameter.CreateControl(true));
                Layout.Rows.Add(null);
                return Layout;
            };
        }

        /// <summary>
        /// A new empty list on every access, so this tab adds no toolbar commands.
        /// </summary>
        List<Command> IDetails.ToolbarCommands => new List<Command>();

        /// <summary>
        /// Applies the checkbox value to every selected route and recalculates, one after another,
        /// the routes still marked as needing it. It then saves and enables manual recalculation
        /// only while automatic mode is off.
        /// </summary>
        async void _chkAutorecalc_OnNewValue(Control sender)
        {
            foreach (RouteEx route in _details._selection)
            {
                route.AutoCalcRoute = _chkAutorecalc.Value.Value;
                if (route.NeedRecalc)
                    await CalcAsync(route);
            }
            _details.Save(true, true);
            _recalcButton.Enabled = !_chkAutorecalc.Value.Value;
        }

        async void RecalcButton_Click(object sender, EventArgs e)
        {
            // Tracks whether at least one calculation succeeded, so the selection is saved only
            // when something was actually computed.
            bool anyok = false;
            foreach (RouteEx route in _details._selection)
            {
                // AutoCalcRoute is forced on only for this call so a manual recalculation really
                // computes; the route's own setting is put back right after.
                bool autocalc = route.AutoCalcRoute;
                route.AutoCalcRoute = true;
                if (await CalcAsync(route))
                    anyok = true;
                route.AutoCalcRoute = autocalc;
            }
            if (anyok)
                _details.Save(true, true);
        }

        /// <summary>
        /// Assigns the new profile to every non-null selected route. RecalcButtonState runs first
        /// so the checkbox and button reflect, for example, an offroad profile before
        /// recalculation. Any exception is caught and discarded, so the handler ends quietly.
        /// </summary>
        async void ProfileChanged(LanraVia.Navi.Profiles.Profile profile)
        {
            try
            {
                foreach (RouteEx route in _details._selection)
                {
                    if (route != null)
                        route.Profile = profile;
                }
                RecalcButtonState();
                await RecalcAsync(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Delayed initialization.
        /// LazyLoad(),Refresh() are called after creating the GUI
        /// </summary>
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        internal override bool CheckSelectionAfterMouseDown()
        {
            return _rwpsControl != null && _rwpsControl.UpdateButtons();
        }

        /// <summary>
        /// Refresh RouteParameter, List of Waypoints
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            // Kept in a field because SaveChanges later copies this first route's profile into the
            // navigation settings.
            _routex = (RouteEx)_details._selection.MarkExFirstItem;

            // Recalc if needed
            if (_routex.NeedRecalc && _routex.AutoCalcRoute)
                _recalcButton.PerformClick();
            RecalcButtonState();

            _rwpsControl.SelectionChanged(_details._selection);

            // Profiles are compared by their string form. Two routes whose profiles print the same
            // give a count of 1 and show that profile, different ones show NoProfile, and an empty
            // selection leaves the editor unchanged.
            var letrs = _details._selection.Select(s => (s as RouteEx).Profile.ToString()).Distinct().ToList();
            if (letrs.Count > 1)
                _parameter.Profile = Profile.NoProfile;
            else if (letrs.Count == 1)
                _parameter.Profile = _routex.Profile;

            // More than one route in selection
            if (_details._selection.Count > 1)
            {
                // With several routes only a joined summary is shown, and no alternatives selector
                // is built.
                _status.ReportProgress(_details._selection.JoinedSummary());
                return;
            }

            CreateAlternativeRoutesSelector(_routex);
        }

        /// <summary>
        /// Create alternative routes selector
        /// </summary>
        private void CreateAlternativeRoutesSelector(RouteEx route)
        {
            // Cleared first so a failed or single-result calculation leaves no stale radio
            // buttons.
            _alternativeRoutesSelectorPanel.Content = null;
            var navistatus = route.Navi.Status;
            if (!navistatus.ResultOk)
                return;

            var resultsums = navistatus.ResultSummaries;
            // A null list or a single result means there is nothing to choose from, so only the
            // route's summary is shown.
            if (resultsums == null || resultsums.Count == 1)
            {
                _status.ReportProgress(route.Mark.Summary);
                return;
            }

            _status.ReportProgress(string.Format(WC.Q903, resultsums.Count));
            var rbs = new RadioButtonList() { Orientation = Orientation.Vertical };
            rbs.DataStore = resultsums.Select(s =>
            {
                var ret = new ListItem();
                ret.Text = s;
                // The route is stored in each item's Tag so the selection handler can reach it.
                ret.Tag = route;
                return ret;
            });
            // Switches the route to the chosen alternative by index, marks the geometry as changed
            // and saves at once.
            rbs.SelectedIndexChanged += (s, e) =>
            {
                ((rbs.SelectedValue as ListItem).Tag as RouteEx).SetAlternativeRoute(rbs.SelectedIndex);
                _geometryChanged = true;
                _details.Save(true, true);
            };
            // The first alternative is preselected.
            rbs.SelectedIndex = 0;
            _alternativeRoutesSelectorPanel.Content = rbs;
        }

        /// <summary>
        /// Load user changes into saved tour
        /// </summary>
        public void SaveChanges(ref WhatsChanging bits)
        {
            // Before lazy loading there are no controls, so there is nothing to read.
            if (NeedLazyLoad)
                    return;

            // Update 'AutoCalcRoute' for all selected tours
            if (_chkAutorecalc.Value.HasValue)
                foreach(IMarkEx mark in _details._selection)
                    (mark as RouteEx).AutoCalcRoute = _chkAutorecalc.Value.Value;

            // Update CarSettings
            if(_details._selection.IsBasicDatabaseMarkNew)
                QvxApp.Settings.Navi.SetDataFromProfile(_routex.Profile);

            // RouteEditor
            if (_rwpsControl.UpdateAfterRetainCheck())
                _geometryChanged = true;

            // The bits are overwritten only on a geometry change; otherwise the caller's value is
            // kept.
            if (_geometryChanged)
                bits = WhatsChanging.GeometryAndOrRouteDescription;
        }

        /// <summary>
        /// Recalc all selected tours
        /// </summary>
        internal async Task RecalcAsync(bool immediate = false)
        {
            // Forces every selected route to be marked for recalculation. Routes with automatic
            // mode off get a message telling the user a recalculation is needed.
            bool anyok = false;
            foreach (RouteEx route in _details._selection)
            {
                route.NeedRecalc = true;
                if (await CalcAsync(route))
                    anyok = true;
                if (!route.AutoCalcRoute)
                    _status.ReportProgress(WC.NaviMessRouteNeedRecalc);
            }

            if (anyok)
            {
                _details.Save(true, true);
                // With several routes, Refresh updates the joined summary after saving.
                if (_details._selection.Count > 1)
                    Refresh();
            }
        }

        /// <summary>
        /// Recalc route from routingParameters, segmentsInGui (including points inside)
        /// </summary>
        private async Task<bool> CalcAsync(RouteEx routex)
        {
            if (routex == null)
                return false;

            // Check Account
            var licenses = ProfileLicenses.Of(routex.Profile);
            // The second argument to CalculateAsync is true when the account lacks the profile's
            // licenses or the route's automatic mode is off.
            bool unlicensed = !((Wj.HFA)QvxApp.AccountManager).HasLicenses(licenses);
            // The alternatives panel is emptied before calculating and rebuilt only on success.
            _alternativeRoutesSelectorPanel.Content = null;
            routex.NeedRecalc = true;

            var sw = await routex.CalculateAsync(_status.ReportProgress, unlicensed || !routex.AutoCalcRoute);
            if (sw.ResultOk)
            {
                _geometryChanged = true;

                // Startpointroundtrip active for optimized routes?
                if (routex.PointsCount > 0)
                {
                    if (routex.RWPs[0].IsStartpointRoundtrip)
                    {
                        routex.RWPs[0].IsStartpointRoundtrip = false;
                        routex.RWPs = RouteEx.JustStations(routex.Navi.ResultDirectons);
                    }
                }
                _details._lazyTabControl.SetTabVisible(typeof(RouteControl), true);
                CreateAlternativeRoutesSelector(routex);
            }
            return sw.ResultOk;
        }

        /// <summary>
        /// Autorecalc-Checkbox from the selected tours, disabled for offroad profiles.
        /// If the Autorecalc-Checkbox is explicit set to false the recalc-button is activated
        /// </summary>
        private void RecalcButtonState()
        {
            // Collects the distinct AutoCalcRoute values, so a mixed selection gives the checkbox
            // two values. Any offroad profile disables the checkbox, and the button is enabled
            // only when the checkbox holds false and is itself enabled. For example, routes
            // [false, false] with road profiles enable the button, while adding an offroad route
            // disables both controls.
            var autocalcs = _details._selection.Select(r => (r as RouteEx).AutoCalcRoute).Distinct().ToList();
            _chkAutorecalc.SetValue(autocalcs);
            bool offroad = _details._selection.Any(r => (r as RouteEx).Profile.IsOffroad);
            _chkAutorecalc.Enabled = !offroad;
            _recalcButton.Enabled = _chkAutorecalc.HasValue && !_chkAutorecalc.Value.Value ? _chkAutorecalc.Enabled : false;
        }
    }
}
