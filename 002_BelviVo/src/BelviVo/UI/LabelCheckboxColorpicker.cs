/*
 * Horizontal pair of a labelled checkbox and an alpha-capable color picker that reads and writes
 * as one (checked, ARGB) value. The picker is enabled only while the checkbox is checked. Either
 * part raises OnNewValue unless SetValues is loading values.
 */
using BelviVo.Gps;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class LabelCheckboxColorpicker : Eto.Forms.StackLayout
    {
        public delegate void ValueChangedDelegate(Eto.Forms.Control sender);
        public event ValueChangedDelegate OnNewValue;
        private LabelCheckbox _checkbox;
        private Eto.Forms.ColorPicker _colPicker;
        private bool _noevent = false;

        public System.Tuple<bool, int> Value
        {
            get
            {
                // Packs the checkbox state and the picker's color as ARGB.
                return new Tuple<bool, int>(_checkbox.Value.Value, _colPicker.Value.ToArgb());
            }
            set
            {
                // A null value clears the checkbox and sets the picker to ARGB 0.
                _checkbox.Value = value?.Item1;
                _colPicker.Value = Eto.Drawing.Color.FromArgb(value != null ? value.Item2 : 0);
            }
        }

        /// <param name="txt"></param>
        /// <param name="hint"></param>
        /// <param name="grayedout"></param>
        public LabelCheckboxColorpicker(string txt, int hint = 0, bool grayedout = false)
        {
            _checkbox = new LabelCheckbox(txt, hint, grayedout);
            _checkbox.OnNewValue+=_checkbox_OnNewValue;
            _colPicker = new Eto.Forms.ColorPicker { AllowAlpha = true };
            _colPicker.ValueChanged += _colPicker_ValueChanged;


            Orientation = Eto.Forms.Orientation.Horizontal;
            Padding = 0;
            Spacing = 0;
            VerticalContentAlignment = Eto.Forms.VerticalAlignment.Top;
            Items.Add(_checkbox);
            Items.Add(_colPicker);
        }

        /// <summary>
        /// The picker stays disabled while the checkbox is unchecked, even when the whole control
        /// is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return _checkbox.Enabled;
            }
            set
            {
                _checkbox.Enabled = value;
                _colPicker.Enabled = value && _checkbox.IsChecked;
            }
        }

        public bool HasValue
        {
            get
            {
                return _checkbox.HasValue;
            }
        }

        /// <summary>
        /// Shows the value shared by every entry, or null when entries differ or the list is empty.
        /// For example, [(true,5),(true,5)] shows (true,5), while [(true,5),(false,5)] shows null.
        /// Tuple equality compares both items. _noevent is set for the whole load, so no OnNewValue
        /// fires.
        /// </summary>
        public void SetValues(System.Collections.Generic.List<System.Tuple<bool, int>> values)
        {
            _noevent = true;

            Value = null;
            for (int i = 0; i < values.Count; i++)
            {
                if (i == 0)
                {
                    Value = values[i];
                }
                else
                {
                    if (!Value.Equals(values[i]))
                    {
                        // Stops at the first mismatch, since the result can only stay null.
                        Value = null;
                        break;
                    }
                }
            }
            _noevent = false;
        }

        private void _colPicker_ValueChanged(object sender, EventArgs e)
        {
            if (_noevent) return;
            OnNewValue?.Invoke(_colPicker);
        }

        private void _checkbox_OnNewValue(Eto.Forms.Control sender)
        {
            // Runs before the _noevent check, so the picker's enabled state follows the checkbox
            // during SetValues too.
            _colPicker.Enabled = _checkbox.Value.HasValue && _checkbox.Value.Value;
            if (_noevent) return;
            OnNewValue?.Invoke(_colPicker);
        }
    }
}
