/*
 * Exports a selection of marks as GPX for Garmin devices. Each route is first rebuilt by
 * GarminHelper.ConvertRoute, using the fill-up flag and point limits from the shared
 * MarksExportParameter, while other marks pass through unchanged. The result then goes to
 * GpxExporter along with a mapping from mark style to Garmin symbol name. The options control
 * edits that same parameter object through its handlers, so Export sees whatever the user last
 * chose.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Export;
using LanraVia.Gps;
using LanraVia.Localization;
using ZensaLix.Usb;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using Eto.Forms;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Eto.Drawing;

namespace BelviVo.Export
{
    /// <summary>
    /// Export destination that adapts routes to Garmin limits and then delegates the GPX writing
    /// itself.
    /// </summary>
    public class GarminGpxExporter : IDbExportDestination
    {
        private MarksExportParameter    _parameter;
        private ReportProgressDelegate  _progress;

        private OptionPicker<int>       _modelPicker;

        private CheckBox                _chkFillupPoints;


        public GarminGpxExporter(MarksExportParameter p, ReportProgressDelegate progress)
        {
            _parameter = p;
            _progress = progress;
        }


        public async Task Export(Selection selection, Object moreparameter)
        {
            List<IMarkEx>   transformedmarks = new List<IMarkEx>();
            Func<String,String> markstylesym = s => QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToName(s);
            GpsDeviceLimits limits;

            foreach(IMarkEx mark in selection)
            {
                if (mark is RouteEx)
                {
                    // A fresh limits object is filled from the parameter's current values for each
                    // route.
                    limits = new GpsDeviceLimits();
                    limits.MaxRoutePts = _parameter.GarminMaxRoutePts;
                    limits.MaxShapingPtsBetweenVias = _parameter.GarminMaxShapingPtsBetweenVias;

                    IMarkEx route = GarminHelper.ConvertRoute(mark as RouteEx, _parameter.GarminRouteFillUp, limits);

                    transformedmarks.Add(route);
                }
                else
                    transformedmarks.Add(mark);
            }

            // The converted marks go to GpxExporter in a new Selection, and the style-to-symbol
            // function is passed as its extra parameter.
            await new GpxExporter(_parameter, _progress).Export(new Selection(transformedmarks), markstylesym);
        }


        public Control CreateOptionsControl()
        {
            _chkFillupPoints = new CheckBox();
            _chkFillupPoints.Text = AppResources.ExportFillupRoutepoints;
            _chkFillupPoints.Checked = _parameter.GarminRouteFillUp;

            _modelPicker = new OptionPicker<int>(AppResources.ExportRouteCapabilities, 0, 0, 0);
            _modelPicker.ValueLabels = new List<string>() { "Standard", "Alternate" };
            _modelPicker.Values = new List<int>() { 1, 2 };

            _chkFillupPoints.CheckedChanged += OnFillupCheckedChanged;

            _modelPicker.OnNewValue += new OptionPicker<int>.ValueChangedDelegate(OnModelChanged);

            // The picker is usable only while fill-up is checked, matching what
            // OnFillupCheckedChanged does later.
            _modelPicker.Enabled = _chkFillupPoints.Checked.Value;

            // The picker's initial choice is inferred from the stored limits: zero shaping points
            // selects Standard (1), and any other count selects Alternate (2).
            _modelPicker.SelectedItem = _parameter.GarminMaxShapingPtsBetweenVias == 0 ? 1 : 2;


            GroupBox box = new GroupBox();
            box.Text = "Route capabilities";

            StackLayout layout = StandardLayouts.VerticalMargin(6, _chkFillupPoints, _modelPicker, null);

            box.Content = StandardLayouts.VerticalMargin(layout);

            return box;
        }


        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportGpx;


        #region -- wiring ---------------

        /// <summary>
        /// Picker value 1 sets 50 route points with no shaping points, and 2 sets 28 route points
        /// with 125 shaping points between vias. Any other value leaves the parameter untouched.
        /// </summary>
        private void OnModelChanged(int selection)
        {
            if (selection == 1)
            {
                _parameter.GarminMaxRoutePts = 50;
                _parameter.GarminMaxShapingPtsBetweenVias = 0;
            }
            else if (selection == 2)
            {
                _parameter.GarminMaxRoutePts = 28;
                _parameter.GarminMaxShapingPtsBetweenVias = 125;
            }
        }


        private void OnFillupCheckedChanged(object sender, EventArgs e)
        {
            _parameter.GarminRouteFillUp = _chkFillupPoints.Checked.Value;

            _modelPicker.Enabled = _chkFillupPoints.Checked.Value;
        }

        #endregion
    }
}
