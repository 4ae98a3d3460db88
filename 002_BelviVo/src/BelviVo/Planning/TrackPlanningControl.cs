/*
 * Runs the planning of a new track: the control hosts one details view, and activating it creates
 * a new track, registers it as a tour and shows its details. Deactivating closes the details,
 * deletes the track if empty and clears MarkEx, so AddPoint needs an active session. Both paths
 * then call AppendPoints on the active map's drawing layer with the new state and this planner.
 * Close, ActiveChanged, Init and SetFocus do nothing.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Maps.MapHelpers;

using BelviVo.UI;
using BelviVo.UI.Xplorer;

namespace BelviVo.Planning
{
    public class TrackPlanningControl : TableLayout, IControl, ITourPlanner
    {
        internal static TrackPlanningControl _instance;
        
        /// <summary>
        /// Creates the shared instance on first access and returns the same object afterwards.
        /// </summary>
        public static TrackPlanningControl Instance => _instance ?? (_instance = new TrackPlanningControl());
        
        public IMarkEx MarkEx { get; private set; }

        readonly DetailsControl _details;

        int _uniqueId;

        public int UniqueId { get => _uniqueId; private set => _uniqueId = value; }
        
        string _title;

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        int _order;

        public int Order
        {
            get => _order;
            set => _order = value;
        }

        readonly UID _content;
        public UID Content => _content;

        public string AddCommandText => AppResources.AddToTrack;

        public string AddCommandIcon => "";

        public async Task AddPoint(IMarkPoint point, Action<LanraVia.Db.Selection> afterundoaction = null, LanraVia.ReportProgressDelegate rp = null)
        {
            // The undo step is registered before the point is added, and its callback sets MarkEx
            // to the restored selection's first item cast to TrackEx (null if it is another type).
            // The point is then passed with position int.MaxValue.
            QvxApp.UndoManager.Add(MarkEx, WhatsChanging.Areas|WhatsChanging.BasicData, s =>
            {
                MarkEx = s.MarkExFirstItem as TrackEx;
                afterundoaction?.Invoke(s);
            });

            (MarkEx as IMarkWithPointsEx).AddPoint(point, int.MaxValue);
        }

        public TrackPlanningControl()
        {
            // Each instance takes a new id from DbExtensions.NewNextID.
            UniqueId = DbExtensions.NewNextID;

            _details = QvxApp.XplorerManager.InfoDialogs.CreateEmptyDetail(AppResources.PlanNewTrack);

            Rows.Add(new TableRow(_details) { ScaleHeight = true });
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // The new track keeps this control as its TourPlanner until deactivation sets that
                // back to null.
                MarkEx = new TrackEx(new LanraVia.Db.Track { Name = AppResources.TextNewTrack }, null) { TourPlanner = this };

                var selection = await TourPlanning.CreateTour(MarkEx);

                await _details.ShowDetails(selection, typeof(QvXMapHeadDialog));
            }
            else
            {
                // Details are closed first, then the possibly empty track is deleted, and only
                // after that is MarkEx cleared.
                await _details.CloseDetails();
                await TourPlanning.DeleteIfEmpty(MarkEx);
                (MarkEx as IMarkWithPointsEx).TourPlanner = null;
                MarkEx = null;
            }

            (QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as SylaNor.Maps.IMapControlQvx1)?.DrawInMap?.AppendPoints(active, this);
        }

        public void Close()
        {
        }

        public void ActiveChanged(bool active)
        {
        }

        public Task Init(UID content)
        {
            return Task.CompletedTask;
        }

        public void SetFocus()
        {
        }
    }
}
