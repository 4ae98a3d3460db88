/*
 * Shows one check box per entry in Values inside a titled group and keeps the combined flags as a
 * single int. Ticking a box sets or clears that entry's bits and raises OnNewValue with the whole
 * combined value. Setting Value replaces the bits and re-ticks every box to match. Values must be
 * assigned before Value, or there are no boxes to update.
 */
using System;
using LanraVia;
using LanraVia.Localization;
using System.Collections.Generic;
using Eto.Forms;

namespace BelviVo.UI
{
    /// <summary>
    /// Generic check box group editing a flags enum value
    /// </summary>
    public class FlagsPickerCheckbox<T> : GroupBox where T : struct, IConvertible
    {
        /// <summary>
        /// Holds the combined bits of all ticked flags and is converted back to T on each read of
        /// Value.
        /// </summary>
        private int _currentvalue;
        private WrappingStacklayout _layout;
        private List<T> _values;

        public delegate void ValueChangedDelegate(T value);
        /// <summary> Occurs when the value is changed by the user </summary>
        public event FlagsPickerCheckbox<T>.ValueChangedDelegate OnNewValue;


        public FlagsPickerCheckbox(string boxlabel)
        {
            _layout = new WrappingStacklayout(3);

            Content = _layout;
            Padding = 0;
            Text = boxlabel;
        }


        public List<T> Values
        {
            get { return this._values; }
            set
            {
                _layout.hBb();
                _values = value;
                foreach (var v in _values)
                {
                    // Each box keeps its own enum value in Tag, and the setter and the click
                    // handler read it back from there; a duplicate entry gets a second box.
                    var chk = new CheckBox { Text = LocalizedStrings.LocalizeEnum(v as Enum), Tag = v };

                    chk.CheckedChanged += (s, e) =>
                    {
                        HelperX.FlagSet(ref _currentvalue, (int)chk.Tag, chk.Checked.Value);
                        // The event passes the full combined value, not only the flag that
                        // changed.
                        OnNewValue?.Invoke(Value);
                    };
                    _layout.DBK(chk);
                }
            }
        }

        public T Value
        {
            get { return (T)Enum.ToObject(typeof(T), _currentvalue); }
            set
            {
                // The int is stored first, so the loop below can test each box's bit against the
                // new value.
                _currentvalue = value.ToInt32(System.Globalization.CultureInfo.CurrentCulture);
                foreach (CheckBox chk in _layout.Items)
                    chk.Checked = HelperX.IsFlagSet(_currentvalue, (int)chk.Tag);
            }
        }
    }
}
