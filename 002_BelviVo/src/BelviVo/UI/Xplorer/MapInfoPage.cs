/*
 * Shows and edits the location, scale, maximum zoom level and extents of the map items selected in
 * a DetailsControl. The page content is built lazily through CreateContentFunc. Refresh fills the
 * fields from the selection and records _isLocal and _hasInternalMap. SaveChanges reads those two
 * flags back, so Refresh must have run for the current selection first. Edits raise OnNewValue,
 * which calls _details.Save, and SaveChanges then writes the field values into every selected
 * item. Both Refresh and SaveChanges do nothing while NeedLazyLoad is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using Eto.Forms;
using Eto.Drawing;
using SylaNor.Maps.Source;
using LanraVia.Localization;
using LanraVia.Geo;
using System.IO;
using Wj;

namespace BelviVo.UI.Xplorer
{

    public class MapInfoPage : LazyTabPage, IDetails
    {
        LabelTextbox _txtUrl;
        LabelTextbox _txtPath;
        LabelTextbox _txtFile;
        LabelTextbox _txtExtents;
        LabelNumericStepper _stepperScale;
        LabelNumericStepper _stepperMaxlevel;
        LinkButton _btnShowOnDisc;

        DetailsControl _details;
        /// <summary>
        /// True only when every selected map is offline and not every one is a URL folder. For
        /// example, two offline maps plus one URL folder give true, while a selection made only of
        /// URL folders gives false.
        /// </summary>
        bool _isLocal;
        /// <summary>
        /// True when at least one selected map is internal; location and scale are then neither
        /// shown nor saved.
        /// </summary>
        bool _hasInternalMap;

        public MapInfoPage(DetailsControl details) : base()
        {
            _details = details;
            Text = AppResources.MapPageTitle;
            // The controls are created on first load rather than in the constructor.
            CreateContentFunc = CreateContent;
            _isScrollable = false;
        }

        Control CreateContent()
        {
            int control_left = 65;
            int xPadding=120;

            _txtPath = new LabelTextbox(AppResources.TextDbFolder, "", control_left);
            _txtPath.OnNewValue += _txt_OnNewValue;
            _txtFile = new LabelTextbox(AppResources.MenuFile, "", control_left);
            _txtFile.OnNewValue += _txt_OnNewValue;
            _txtUrl = new LabelTextbox(SJ0.Q903(146324), "", control_left);
            _txtUrl.OnNewValue += _txt_OnNewValue;
            // Scale stepper ranges from 0 to 100,000,000 in steps of 5000.
            _stepperScale = new LabelNumericStepper(AppResources.MapScale1, 0, 0, 100_000_000, 5000, control_left, xPadding, "", 0, SJ0.Q903(134910));
            _stepperScale.OnNewValue += _stepper_OnNewValue;
            // Max zoom level ranges from 0 to 32 in steps of 1.
            _stepperMaxlevel = new LabelNumericStepper(SJ0.Q903(146334), 0, 0, 32, 1, control_left, control_left);
            _stepperMaxlevel.OnNewValue += _stepper_OnNewValue;
            // No OnNewValue handler is attached, so changes here never trigger a save, and
            // SaveChanges never reads this box.
            _txtExtents = new LabelTextbox(AppResources.TextExtents, "", control_left, 0, false, false);

            _btnShowOnDisc = new LinkButton();
            _btnShowOnDisc.Text = AppResources.TextShowOnDisc;
            _btnShowOnDisc.Click += OnOpenWebClick2;

            var layoutExtra = StandardLayouts.CenterVertical(_btnShowOnDisc, 0, new Padding(control_left + 6, 0, 0, 0));

            TableLayout layout = new TableLayout();
            layout.Padding = 6;
            layout.Spacing = new Size(3, 3); // Set overall Spacing        

            // lager TableRow:       
            layout.Rows.Add(_txtPath);
            layout.Rows.Add(_txtFile);
            layout.Rows.Add(layoutExtra);
            layout.Rows.Add(_txtUrl);

            layout.Rows.Add(_stepperScale);
            layout.Rows.Add(_stepperMaxlevel);
            layout.Rows.Add(_txtExtents);
            // A null row in an Eto TableLayout takes up the remaining height, keeping the rows
            // above at the top.
            layout.Rows.Add(null);

            return layout;
        }

        void OnOpenWebClick2(object sender, EventArgs e)
        {
            // Only the first marked item is used, even when several maps are selected.
            var item = _details._selection.MarkFirstItem as MapItem;

            // An empty result means there is no disc location; the returned message is shown as a
            // warning instead.
            var s = item.GetInfoServerAndPath(out var message);
            if (string.IsNullOrEmpty(s))
            {
                Helper.Message(message, MessageBoxType.Warning);
                return;
            }
            QvxApp.CommandManager.ShowOnDisc(s);
        }

        void _stepper_OnNewValue(Control control)
        {
            // Stepper edits pass true for the second Save argument, whereas text edits pass false.
            _details.Save(true, true);
        }

        void _txt_OnNewValue(TextControl control)
        {
            _details.Save(true, false);
        }

        /// <summary>
        /// The page adds no toolbar commands, and a new empty list is returned on each access.
        /// </summary>
        List<Command> IDetails.ToolbarCommands => new List<Command>();

        internal override void LazyLoad()
        {
            base.LazyLoad();
            // Refresh returns early while NeedLazyLoad is set, so it runs after the base load.
            Refresh();
        }

        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            _isLocal = _details._selection.TrueForAll(item => (item.Mark as MapItem).IsOfflineMap) &&
  !_details._selection.TrueForAll(item => (item.Mark as MapItem).IsUrlFolder);

            bool hasSelection = _details._selection.Find(item => (item.Mark as MapItem).IsInternalMap) != null;
            _hasInternalMap = hasSelection;

            _txtUrl.Visible = !_isLocal && !hasSelection;
            _txtPath.Visible = _isLocal && !hasSelection;
            _txtFile.Visible = _isLocal && !hasSelection;
            _btnShowOnDisc.Visible = _isLocal && !hasSelection;
            _stepperScale.Visible = !hasSelection;

            if (!hasSelection)
            {
                if (_isLocal)
                {
                    // Distinct values are passed to the box. C:\m\a.mbtiles and C:\m\b.mbtiles
                    // give one folder, C:\m, but two file names.
                    var paths = _details._selection.Select(s => Path.GetDirectoryName((s.Mark as MapItem).Url)).Distinct().ToList();
                    _txtPath.SetValue(paths);

                    var txts = _details._selection.Select(s => Path.GetFileName((s.Mark as MapItem).Url)).Distinct().ToList();
                    _txtFile.SetValue(txts);
                }
                else
                {
                    // server
                    var paths = _details._selection.Select(s => (s.Mark as MapItem).Url).Distinct().ToList();
                    _txtUrl.SetValue(paths);
                }

                // scale
                var scales = _details._selection.Select(s => (double)(s.Mark as MapItem).Scale).Distinct().ToList();
                _stepperScale.SetValue(scales);
            }

            // max zoomlevel
            var levels = _details._selection.Select(s => (double)(s.Mark as MapItem).MaxZoomLevel).Distinct().ToList();
            _stepperMaxlevel.SetValue(levels);

            // extents 
            var extents = _details._selection.Select(s => (s.Mark as MapItem).Area(0).ToStringInfo).Distinct().ToList();
            _txtExtents.SetValue(extents);
        }

        public void SaveChanges(ref WhatsChanging whats)
        {
            if (NeedLazyLoad)
                return;

            for (int ii = 0; ii < _details._selection.Count; ii++)
            {
                var map = _details._selection[ii].Mark as MapItem;
                string paths, names;

                if (_hasInternalMap)
                {
                    // the location fields are hidden and not filled, so the location is kept
                }
                else if (_isLocal)
                {
                    // A part the user left without a value keeps each item's own value. Editing
                    // only the file to c.mbtiles turns D:\x\a.mbtiles into D:\x\c.mbtiles and
                    // E:\y\b.mbtiles into E:\y\c.mbtiles.
                    paths = _txtPath.HasValue ? _txtPath.Text : Path.GetDirectoryName(map.Url);
                    names = _txtFile.HasValue ? _txtFile.Text : Path.GetFileName(map.Url);
                    map.Url = Path.Combine(paths, names);
                }
                else
                {
                    // server
                    if (_txtUrl.HasValue)
                        map.Url = _txtUrl.Text;
                }

                // Scale is skipped for internal maps because its stepper is hidden.
                if (!_hasInternalMap && _stepperScale.HasValue)
                    map.Scale = (int)_stepperScale.Value;

                // The cast to int drops any fractional part of the stepper value.
                if (_stepperMaxlevel.HasValue)
                    map.MaxZoomLevel = (int)_stepperMaxlevel.Value;
            }
        }
    }
}
