/*
 * Hosts a tour-planning panel that shows waypoint details and asks the active map to draw the
 * planned points. SetActive(true) starts a fresh WaypointEx and tour. AddPoint then replaces
 * MarkEx with each new point, carries over the previous view model, and refreshes the details on
 * the UI thread through BroadcastDirections. SetActive(false) clears the details, and both cases
 * pass the flag to the map's DrawManager.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Maps.MapHelpers;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.World.Draw;
using System;
using System.Threading.Tasks;


namespace BelviVo.Planning
{
    public class WpsPlanningControl : Eto.Forms.Panel, IControl, LanraVia.Db.ITourPlanner
    {
        static int counter = 0;
        static WpsPlanningControl _instance;
        DetailsControl _details;

        /// <summary>
        /// Created on the first read and reused after that.
        /// </summary>
        public static WpsPlanningControl Instance
        {
            get => _instance == null ?
                    _instance = new WpsPlanningControl() :
                    _instance;
        }
        public IMarkEx MarkEx { get; private set; }

        public WpsPlanningControl()
        {
            UniqueId = LanraVia.Db.DbExtensions.NewNextID;
            // Starts as an empty detail view showing a hint until a tour is active.
            _details = QvxApp.XplorerManager.InfoDialogs.CreateEmptyDetail(LanraVia.Localization.AppResources.RoundtripHint1);
            base.Content = _details;
        }

        public async Task AddPoint(IMarkPoint point, Action<Selection> callback, ReportProgressDelegate progress)
        {
            // Reads MarkEx.Viewmodel, so MarkEx must already be set, as SetActive(true) does.
            MarkEx = new WaypointEx(point as Waypoint, MarkEx.Viewmodel) { TourPlanner = this };

            // Refreshes the details through the UI thread.
            var x = Application.Instance.Invoke<Task>(BroadcastDirections);
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // Starts a new waypoint with no view model, linked back to this planner.
                MarkEx = new WaypointEx(new Waypoint(), null) { TourPlanner = this };
                var selection = await TourPlanning.CreateTour(MarkEx);
                await _details.ShowDetails(selection, null);
            }
            else
                await _details.ClearDetails();

            var f = QvxApp.MapsManager.ActiveInstance;

            // Each step is null-conditional, so if there is no active map or DrawManager, nothing
            // is drawn.
            var map = f?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as SylaNor.Maps.IMapControlQvx1;
            (map?.DrawInMap as DrawManager)?.AppendPoints(active, this);
        }


        #region IControl
        public int UniqueId { get; private set; }
        public string Title { get;  set; }
        public int Order { get;  set; }
        public UID Content { get;  }
        public  void Close() { }
        public void ActiveChanged(bool active) { }
        public Task Init(UID uid) { return Task.CompletedTask; }
        
        public void SetFocus()
        { }
        #endregion
        async Task BroadcastDirections()
        {
            await _details.ShowDetails(new LanraVia.Db.Selection(this.MarkEx), null);

        }
       
    }
}
