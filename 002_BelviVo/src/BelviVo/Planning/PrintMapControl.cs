/*
 * Hosts a map-export panel under a header row, reached through a shared instance that is built
 * lazily. The constructor adjusts the shared export settings, then passes them with the active map
 * instance's control to MapExportControl. SetActive starts the export control and shows the map on
 * activation; on deactivation it calls BVX and restores the centre layout.
 */
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Maps.Dialogs;
using SylaNor.Maps.Export;
using System.Threading.Tasks;

namespace BelviVo.Planning
{
    public class PrintMapControl : TableLayout, IControl, ITourPlanner
    {
        public static PrintMapControl Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PrintMapControl();

                return (PrintMapControl)_instance;
            }
        }
        static PrintMapControl _instance = null;

        //-----

        MapExportControl _mapExportControl;

        public PrintMapControl()
        {
            UniqueId = DbExtensions.NewNextID;

            // The settings object is changed in place before the export control receives it, so
            // that control gets the Printer format unless ToPrinter is already true.
            if (!QvxApp.Settings.MapExportParameter.ToPrinter)
                QvxApp.Settings.MapExportParameter.Format = MapExportFormat.Printer;

            // With no active maps instance, the ?. passes a null map control.
            _mapExportControl = new MapExportControl(QvxApp.MapsManager.ActiveInstance?._mapControlQvm3, QvxApp.Settings.MapExportParameter);

            Rows.Add(new TableRow(new TableCell[] { TourPlanning.ASl(Resources7.r0177) }));

            TableRow exportRow = new TableRow(new TableCell[] { _mapExportControl });

            // The export row fills the remaining height, and the header row keeps its natural
            // size.
            exportRow.ScaleHeight = true;

            Rows.Add(exportRow);
        }

        //-- IControl

        public int UniqueId { get; private set; }

        public string Title { get; set; }
        public int Order { get; set; }

        public UID Content { get; }

        public IMarkEx MarkEx => throw new System.NotImplementedException();
        public void ActiveChanged(bool a) => throw new System.NotImplementedException();
        public Task Init(UID a) => throw new System.NotImplementedException();
        public Task AddPoint(IMarkPoint a, System.Action<Selection> b, ReportProgressDelegate c) => throw new System.NotImplementedException();
        public void Close() => throw new System.NotImplementedException();

        public void SetFocus() { }

        //---

        public async Task SetActive(bool active) 
        {
            if (active)
            {
                await _mapExportControl.Start();

                QvxApp.MainWindow.ChangeCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                // QvxApp.MainWindow must be a MainWindow, or the cast below throws
                // InvalidCastException.
                _mapExportControl.BVX();

                ((MainWindow)QvxApp.MainWindow).RestoreCenterLayout();
            }
        }

        //---
    }
}
