/*
 * Shows a localized heading above a map export control, standing in as a tour planner while an
 * export is set up. The constructor reads the shared export settings, forcing a raster format when
 * printing, and binds the control to the active map instance's map control. SetActive(true) starts
 * the export control and then switches the main window's center to the map; SetActive(false) calls
 * BVX on the control and restores the previous center layout.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Maps.Dialogs;
using SylaNor.Maps;
using SylaNor.Maps.Export;
using System;
using System.Threading.Tasks;

namespace BelviVo.Planning
{
    /// <summary>
    /// A table layout only used temporaly (not stored) to show
    /// 1) The WPF map
    /// 2) The settings dialog in the lower part of the main window
    /// </summary>
    public class PrintMapControlExport : TableLayout, IControl, ITourPlanner
    {
        static PrintMapControlExport _instance;
        public static PrintMapControlExport Instance
        {
            get
            {
                // Created on first access; later reads return the same object.
                if (_instance == null)
                    _instance = new PrintMapControlExport();

                return _instance;
            }
        }

        //------------------------------------------
        MapExportControl _mapExportControl;

        //------------------------------------------
        public PrintMapControlExport()
        {
            UniqueId = DbExtensions.NewNextID;

            // Written into the settings object that is handed to the export control below, so
            // printing always starts with this raster format.
            if (QvxApp.Settings.MapExportParameterExport.ToPrinter)
                QvxApp.Settings.MapExportParameterExport.Format = SylaNor.Maps.Export.MapExportFormat.Raster_Qmz;

            // Passes null as the map control when there is no active map instance.
            _mapExportControl = new MapExportControl(QvxApp.MapsManager.ActiveInstance?._mapControlQvm3, QvxApp.Settings.MapExportParameterExport);

            Rows.Add(new TableRow(TourPlanning.ASl(AppResources.MapExport)));
            TableRow r = new TableRow(_mapExportControl);
            // The export row takes all remaining height; the heading row keeps its natural size.
            r.ScaleHeight = true;
            Rows.Add(r);
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // Awaited, so the center switches to the map only after the export control has
                // started.
                await _mapExportControl.Start();

                QvxApp.MainWindow.ChangeCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                _mapExportControl.BVX();
                QvxApp.MainWindow.RestoreCenterLayout();
            }
        }

        public int UniqueId { get; private set; }
        public string Title { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Has no setter, so it keeps its default value.
        /// </summary>
        public UID Content { get; }
        public IMarkEx MarkEx { get { throw new NotSupportedException(); } }

        /// <summary>
        /// These members throw NotSupportedException, so callers using ITourPlanner must not call
        /// them on this type.
        /// </summary>
        public void ActiveChanged(bool active) { throw new NotSupportedException(); }
        public Task Init(UID uid) { throw new NotSupportedException(); }
        public Task AddPoint(IMarkPoint point, Action<Selection> action, ReportProgressDelegate reportProgress) { throw new NotSupportedException(); }
        public void Close() { throw new NotSupportedException(); }
        public void SetFocus() { }
    }
}
