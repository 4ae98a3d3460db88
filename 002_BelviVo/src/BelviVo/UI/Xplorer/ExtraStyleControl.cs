/*
 * Builds an editor panel for one extra style of the selected marks: a size stepper and two colour
 * pickers, plus, only for the Trail extra, minimum and maximum duration steppers and a unit
 * picker. Every control's change event calls the supplied callback. ShowSelection loads the
 * distinct values found in a selection into the controls. WriteChanges then copies back each
 * control that holds a value into every mark of the details control's selection. Both methods
 * reach the style to edit through _whichExtra.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class ExtraStyleControl
    {
        readonly DetailsControl       _details;
        readonly LabelNumericStepper  _size1;
        /// <summary>
        /// Created only for the Trail extra and null otherwise, so every use sits behind a Trail
        /// check.
        /// </summary>
        readonly LabelNumericStepper  _breakDurationMin;
        readonly LabelNumericStepper  _breakDurationMax;
        readonly LabelCheckboxColorpicker _color1;
        readonly LabelCheckboxColorpicker _color2;

        /// <summary>
        /// Chooses which extra style of each mark is read and written, and whether the Trail
        /// controls and layout exist.
        /// </summary>
        readonly MarkStyleEx.WhichExtra _whichExtra;
        readonly OptionPicker<int>      _unitPicker;

        public Control Control { get; private set; }

        /// <summary>
        /// padleftStandard becomes the left padding of the whole stacked layout.
        /// </summary>
        public ExtraStyleControl(DetailsControl details, System.Action onnewvalueaction, MarkStyleEx.WhichExtra whichExtra, int padleftStandard)
        {
            const int sm = 100;
            _details = details;
            _whichExtra = whichExtra;

            _size1 = new LabelNumericStepper(AppResources.TextSize + "*", 100, 0, 2000, 10, sm, 0);
            _size1.OnNewValue += (e) => { onnewvalueaction(); };

            _color1 = new LabelCheckboxColorpicker(AppResources.ParameterColor, sm);
            _color1.OnNewValue += (e) => { onnewvalueaction(); };

            _color2 = new LabelCheckboxColorpicker("");
            _color2.OnNewValue += (e) => { onnewvalueaction(); };

            var hbox2 = StandardLayouts.CenterVertical(_color1, _color2);

            // The Trail layout puts the minimum duration beside the unit picker, then the maximum,
            // size and colours; the return skips the plain layout below.
            if (whichExtra == MarkStyleEx.WhichExtra.Trail)
            {
                _breakDurationMin = new LabelNumericStepper(AppResources.MinDuration, 10, 0, 1000, 1, sm, 0);
                _breakDurationMin.OnNewValue += (e) => { onnewvalueaction(); };

                _breakDurationMax = new LabelNumericStepper(AppResources.MaxDuration, 10, 0, 1000, 1, sm, 0);
                _breakDurationMax.OnNewValue += (e) => { onnewvalueaction(); };

                _unitPicker = new OptionPicker<int>(null);
                _unitPicker.ValueLabels  = new List<string>() { AppResources.UnitsMinutes, AppResources.UnitsHours, AppResources.UnitsDays };
                // Values pair with the labels by position, so 0 is minutes, 1 hours and 2 days.
                _unitPicker.Values       = new List<int>() { 0, 1, 2 };
                _unitPicker.OnNewValue  += (i) => { onnewvalueaction(); };

                var hbox3 = StandardLayouts.CenterVertical(_breakDurationMin, _unitPicker);
                
                Control = StandardLayouts.VerticalMargin(hbox3, _breakDurationMax, _size1, hbox2, new Padding(padleftStandard, 0, 0, 0));
                return;
            }

            Control = StandardLayouts.VerticalMargin(_size1, hbox2, new Padding(padleftStandard, 0, 0, 0));
        }


        /// <summary>
        /// Shows or hides the whole panel through its Visible flag.
        /// </summary>
        public bool IsEnabledOrVisible
        {
            get { return Control.Visible; }
            set { Control.Visible = value; }
        }

        /// <summary>
        /// Looks up the mark's extra style of the kind chosen by _whichExtra, through the mark's
        /// style object.
        /// </summary>
        MarkStyleEx.ExtraStyle ExtraStyleOf(IMarkEx mark) => (MarkStyleEx.ExtraStyle)(mark.Mark as IMarkStyle).MarkStyleEx.GetExtraStyle(_whichExtra);

        public void ShowSelection(LanraVia.Db.Selection sel)
        {
            if (_whichExtra == MarkStyleEx.WhichExtra.Trail)
            {
                // Distinct leaves one entry when all marks agree and several when they differ, for
                // example durations 5, 5 and 8 give [5, 8].
                var durationMin = sel.Select(mark => (double)(ExtraStyleOf(mark) as MarkStyleEx.BreaksStyle).Duration   ).Distinct().ToList();
                var durationMax = sel.Select(mark => (double)(ExtraStyleOf(mark) as MarkStyleEx.BreaksStyle).DurationMax).Distinct().ToList();
                var unit        = sel.Select(mark => (ExtraStyleOf(mark) as MarkStyleEx.BreaksStyle).Unit               ).Distinct().ToList();

                _breakDurationMin.SetValue(durationMin);
                _breakDurationMax.SetValue(durationMax);
                _unitPicker.SetMultiValue(unit);
            }

            // Size, colour 1 and colour 2 are filled for every extra kind, from the style held
            // inside the extra style.
            _size1.SetValue(sel.Select(mark => (double)((MarkStyle)ExtraStyleOf(mark).MarkStyle).Size1).Distinct().ToList());
            _color1.SetValues(sel.Select(mark => ExtraStyleOf(mark).MarkStyle.GetColorAndUse(1)).Distinct().ToList());
            _color2.SetValues(sel.Select(mark => ExtraStyleOf(mark).MarkStyle.GetColorAndUse(2)).Distinct().ToList());
        }


        public void WriteChanges(ref WhatsChanging whatsChanging)
        {
            // Walks the details control's selection, not the selection last shown, so the two
            // should match.
            for (int i = 0; i < _details._selection.Count; ++i)
            {
                var emex = ExtraStyleOf(_details._selection[i]);
                var st = (MarkStyle)emex.MarkStyle;

                if (_whichExtra == MarkStyleEx.WhichExtra.Trail)
                {
                    var break_ = emex as MarkStyleEx.BreaksStyle;

                    // A control without a value is skipped, so each mark keeps its own field;
                    // stepper values are cast to int, so a fraction is dropped.
                    if (_breakDurationMin.HasValue) break_.Duration    = (int)_breakDurationMin.Value;
                    if (_breakDurationMax.HasValue) break_.DurationMax = (int)_breakDurationMax.Value;
                    if (_unitPicker.HasValue)       break_.Unit        = _unitPicker.SelectedItem;
                }

                // Size and colours are written to the extra style's own style object for every
                // extra kind.
                if (_size1.HasValue)          st.Size1 = (int)_size1.Value;
                if (_color1.HasValue)         st.SetColorAndUSe(1, _color1.Value);
                if (_color2.HasValue)         st.SetColorAndUSe(2, _color2.Value);
            }
        }
    }
}
