/*
 * A table-layout panel that shows details for a new drawing and acts as that drawing's tour
 * planner. Activating creates a numbered drawing, makes it the current mark, creates a tour from
 * it and shows the tour's details. Deactivating closes the details, deletes the drawing if it is
 * empty, detaches this planner and clears the mark. Either way, the active map's drawing layer, if
 * there is one, is told to start or stop appending points for this planner.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.World.Draw;
using System;
using System.Threading.Tasks;

namespace BelviVo.Planning
{
    public class DrawingPlanningControl : TableLayout, IControl, ITourPlanner
    {
        private static DrawingPlanningControl? _instance;
        DetailsControl _details;

        /// <summary>
        /// Created lazily with the parameterless constructor, which is the one that builds the
        /// details row.
        /// </summary>
        public static DrawingPlanningControl Instance => _instance ??= new DrawingPlanningControl();

        IMarkEx? markEx;


        public IMarkEx? MarkEx { get => markEx; private set => markEx = value; }

        public DrawingPlanningControl(IMarkEx markEx)
        {
            UniqueId = DbExtensions.NewNextID;
            this.MarkEx = markEx;
        }

        public DrawingPlanningControl()
        {
            this.UniqueId = DbExtensions.NewNextID;

            Rows.Add(new TableRow(_details = (QvxApp.XplorerManager.InfoDialogs as InfoDialogManager).CreateEmptyDetail(AppResources.PlanNewDrawing) ) { ScaleHeight = true });
        }


        public string AddCommandText => AppResources.AddToDrawing;
        public string AddCommandIcon => "";

        public async Task AddPoint(IMarkPoint point, Action<Selection?> select, ReportProgressDelegate? progress)
        {
        }

        /// <summary>
        /// Shared by all instances and pre-incremented, so drawings are suffixed 1, 2, 3 in
        /// creation order for the life of the process.
        /// </summary>
        static int c = 0;
        public async Task SetActive(bool active)
        {
            if (active) //Init
            {
                var drawing = new Drawing() { Name = AppResources.TextNewDrawing + (++c).ToString() };
                var dx = new DrawingEx(drawing)
                {
                    TourPlanner = this,
                    NewEntityType = QvxApp.Settings.Maps.NewDrawingType,
                    NewEntityStyle = LanraVia.Db.Style.DefaultStyles.GetDefaultStyle(QvxApp.Settings.Maps.NewDrawingType),
                };

                // MarkEx is set before the tour is created because CreateTour reads it.
                MarkEx = dx;

                var selection = await TourPlanning.CreateTour(MarkEx);

                await _details.ShowDetails(selection, typeof(MarkExDetailsControl));
            }
            else
            {
                // Details are closed before the drawing may be deleted. The planner link is then
                // cleared while MarkEx still refers to the drawing.
                await _details.CloseDetails();
                await TourPlanning.DeleteIfEmpty(MarkEx);

                (MarkEx as IMarkWithPointsEx).TourPlanner = null;
                // Cleared last, so the next activation starts with a fresh drawing.
                MarkEx = null;
            }

            (QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as SylaNor.Maps.IMapControlQvx1)?.DrawInMap?.AppendPoints(active, this);
        }

        public int UniqueId { get; private set; }
        private string? strTitle;
        public string Title { get => strTitle; set => strTitle = value; }
        private int intOrder;
        public int Order { get => intOrder; set => intOrder = value; }

        private readonly UID content;
        public UID Content => content;

        public void Close()
        {
        }

        public void ActiveChanged(bool active)
        {
        }

        public async Task Init(UID uid)
        {
        }

        public void SetFocus()
        {
        }
    }
}
