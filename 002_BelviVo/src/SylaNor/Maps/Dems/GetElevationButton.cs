/*
 * Provides a horizontal strip that fills in elevations from a DEM for a map selection and lets the
 * user choose which local DEM is active. Clicking the main button only raises
 * OnGetElevationsClicked, and a listener can then call GetElevations with the selection.
 * GetElevations disables both buttons, runs the lookup on a worker thread, then re-enables them.
 * The embedded progress control shows the start, the last DEM error or an exception message. The
 * options button opens a popup listing the local DEMs, an off entry and a scan command, which
 * reports through the same progress control.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Icons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SylaNor.Maps.Dems
{
    public class GetElevationButton : StackLayout
    {
        public event EventHandler OnGetElevationsClicked;
        ReportProgressControl _progress;
        Button _button;
        Button _options;

        public GetElevationButton()
        {
            _progress = new ReportProgressControl(false, false, false);
            _button = new Button() { Text = AppResources.GetElevetion };
            _button.Click += OnButtonClick;

            _options = new Button()
            {
                Image = IconFactory.GetToolbarDynamicIcon(MAMap.Res(1242), 0, 2),
                Size = EtoHelper.ButtomImageSize,
            };
            _options.Click += OnOptionsClick;

            var help=new WikiHelpButton(MAMap.Res(129932));

            Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem(_button, VerticalAlignment.Top));
            Items.Add(new StackLayoutItem(_options, VerticalAlignment.Top));
            Items.Add(new StackLayoutItem(help, VerticalAlignment.Top));
            // The final true lets the progress control take the remaining width of the row.
            Items.Add(new StackLayoutItem(_progress, VerticalAlignment.Top, true));
        }

        public async Task<bool> GetElevations(Selection selection)
        {
            _button.Enabled = false;
            _options.Enabled = false;
            // Task.Run keeps the lookup off the UI thread. GetElevationsX catches its own
            // exceptions, so the buttons are re-enabled after a failed lookup too.
            var result = await Task.Run(() => GetElevationsX(selection));
            _button.Enabled = true;
            _options.Enabled = true;
            return result;
        }

        async Task<bool> GetElevationsX(Selection selection)
        {
            // Selections that hold no mark points, tracks or routes skip both branches and return
            // false.
            var result = false;
            try
            {
                _progress.ReportProgress("", eReportStatus.Start, 0);

                if (selection.IsIMarkPoints)
                {
                    // After the DEM call, the loop reads each coords[i].Altitude and writes it to
                    // the mark at the same index, so the array order must match the selection
                    // order.
                    var coords = selection.Select(m => (m.Mark as IMarkPoint).Coordinate).ToArray();
                    result = await DemTools.GetElevations(coords);

                    for (int i = 0; i < coords.Length; i++)
                        (selection[i].Mark as IMarkPoint).Alt = coords[i].Altitude;
                }
                else if (selection.IsTracks || selection.IsRoutes)
                {
                    // Only the last track's outcome is kept. For example, if the first of three
                    // tracks fails and the last succeeds, the method returns true.
                    foreach (var m in selection)
                        result = await DemTools.GetElevations(m.Track);
                }

                // The OK report carries DemTools.LastError() as its text, whatever result holds.
                _progress.ReportProgress(DemTools.LastError(), eReportStatus.OK, 0);
            }
            catch (Exception x)
            {
                _progress.ReportProgress(x.Message, eReportStatus.Error, 0);
            }
            return result;
        }

        void OnButtonClick(object sender, EventArgs e)
        {
            OnGetElevationsClicked?.Invoke(_button, EventArgs.Empty);
        }

        void OnOptionsClick(object sender, EventArgs e)
        {
            var list = new List<MenuItem>();

            if (DemTools.LocalDems != null)
            {
                foreach (var dem in DemTools.LocalDems)
                    list.Add(new PopupMenuCheckCommand((a, b) => DemTools.SetActive(dem)) { Checked = dem.Active, Text = dem.Name });

                list.Add(new SeparatorMenuItem());
            }

            // This entry is checked when no DEM is active, and choosing it passes null to clear
            // the active DEM.
            var off = new PopupMenuCheckCommand((a, b) => DemTools.SetActive(null)) { Checked = DemTools.ActiveDem == null, Text = MAMap.Res(129988) };
            list.Add(off);

            var scan = new PopupMenuCommandEx(ScanDemsAsync) { Text = AppResources.ScanDems };

            list.Add(new SeparatorMenuItem());

            list.Add(scan);

            var m = new ContextMenuEx();
            m.Items.AddRange(list);
            m.ShowItems();
        }

        async void ScanDemsAsync(object sender, EventArgs e)
        {
            // The sync reports into the same progress control as the elevation lookup.
            await DemManager.SyncPortalDemsAsync(_progress.ReportProgress);
        }
    }
}
