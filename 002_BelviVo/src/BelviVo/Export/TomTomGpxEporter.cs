/*
 * Exports selected routes as a GPX file: every selected item must be a route that needs no
 * recalculation, then the selection becomes a track, capped at _max points when reduction is on,
 * which the general GPX exporter writes. The options panel binds a checkbox to the shared
 * parameter's reduce-points flag, which Export reads when it runs.
 */
using System;
using LanraVia.Db;
using LanraVia.Export;
using Eto.Forms;
using System.Threading.Tasks;
using BelviVo.UI;
using LanraVia.Geo;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
    public class TomTomGpxEporter : IDbExportDestination
    {
        MarksExportParameter _parameter;
        LanraVia.ReportProgressDelegate _progress;
        /// <summary>
        /// Point cap used when reduction is enabled; also shown in the checkbox label.
        /// </summary>
        int _max = 2000;

        CheckBox _chkReducePoints;

        public TomTomGpxEporter(MarksExportParameter parameter, LanraVia.ReportProgressDelegate progress)
        {
            _parameter = parameter;
            _progress = progress;
        }

        public async Task Export(Selection selection, object moreparameter)
        {
            if (!selection.IsRoutes)
                throw new Exception((string)"Only routes can be exported");

            // The first route still needing recalculation aborts the whole export, before any
            // conversion, and is named in the message.
            foreach (IMarkEx m in selection)
            {
                if (m.NeedRecalc)
                    throw new Exception((string)("Unable to load route: " + m.Mark.Name));
            }

            // int.MaxValue effectively disables reduction when the flag is off.
            var maxpoints = int.MaxValue;
            if (_parameter.TomTomReducePoints)
                maxpoints = _max;

            var track = await LanraVia.Geo.TrackProzessor.ToTrack(selection, maxpoints);

            await new GpxExporter(_parameter, _progress).Export(track, null);
        }

        public Control CreateOptionsControl()
        {
            GroupBox gb = new GroupBox();
            gb.Text = (string)"Suite 3";

            _chkReducePoints = new CheckBox();
            _chkReducePoints.Text = (string)("Reduce points to " + _max.ToString());
            _chkReducePoints.Checked = _parameter.TomTomReducePoints;
            _chkReducePoints.CheckedChanged += _chkReducePoints_CheckedChanged;

            var z = StandardLayouts.VerticalMargin(6, _chkReducePoints, null);
            gb.Content = StandardLayouts.VerticalMargin(z);
            return gb;
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportGpx;

        private void _chkReducePoints_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight back to the shared parameter, so Export sees the choice without a
            // separate apply step.
            _parameter.TomTomReducePoints = _chkReducePoints.Checked.Value;
        }
    }
}
