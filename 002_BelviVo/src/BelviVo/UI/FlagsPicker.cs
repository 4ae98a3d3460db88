/*
 * A horizontal picker that shows a button and a label for editing a flag combination of the enum
 * type T. Clicking the button builds a checkable popup menu from the enum members that appear in
 * both Values and ValueLabels. Closing the menu folds the check states back into one bit mask, and
 * OnNewValue is raised only if that mask changed. The Value setter keeps the mask and the label
 * text in step, and clips the mask to the bits of Values when Values is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using LanraVia;
using LanraVia.Localization;
using Eto.Forms;
using BelviVo.UI.Icons;

namespace BelviVo.UI
{
    public class FlagsPicker<T> : StackLayout
        where T : struct,IConvertible
    {
        private Label _label;
        /// <summary>
        /// Holds the selected flags as a plain int bit mask; Value converts it to and from T.
        /// </summary>
        private int _currentvalue;
        private Button _button;
        private Dictionary<T, string> _valueLabels;
        private List<T> _values;
        /// <summary>
        /// Stays false until Value is assigned, and Set turns it back to false when it is given
        /// more than one value.
        /// </summary>
        private bool hasValue = false;

        /// <summary>
        /// Raised only when the user changes the flags through the popup, not when Value is set
        /// from code.
        /// </summary>
        public event ValueChangedDelegate OnNewValue;

        public FlagsPicker(string label = "", int buttonWitdh = 0, int labelwidth = 0)
        {
	        Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;

            _label = new Label();
            if (labelwidth > 0)
            {
                _label.Wrap = WrapMode.Word;
                _label.Width = labelwidth;
            }

            VerticalContentAlignment = VerticalAlignment.Top;

            _button = new Button();
            _button.Image = IconFactory.GetToolbarDynamicIcon("ios-ArrowForwardOutline", 0, 2);
            _button.Size = EtoHelper.ButtomImageSize;

            if (string.IsNullOrEmpty(label))
            {
                _button.Width = 22;
            }

            if (buttonWitdh > 0)
            {
                _button.Width = buttonWitdh;
            }

            _button.Click += (sender, args) =>
            {
                var popup = new ContextMenuEx() { };

                // Only members found in both Values and _valueLabels get a menu item, each checked
                // by whether its bit is set in the current mask.
                foreach (var swT in Enum.GetValues(typeof(T)))
                {
                    // _valueLabels must exist and if Value is a flag and e.g. the enum ImageSource wouldn't be handled as a flag
                    if (Values.Contains((T)swT) && _valueLabels.ContainsKey((T)swT))
                    {
                        popup.Items.Add(new CheckMenuItem()
                        {
                            Text = _valueLabels[(T)swT],
                            Checked = HelperX.IsFlagSet(_currentvalue, (int)swT),
                            Tag = swT
                        });
                    }
                }
                // If no member qualifies, no popup is shown.
                if (popup.Items.Count == 0)
                {
                    return;
                }

                popup.Closed += (o, e) =>
                {
                    // Starts from the current mask, so bits that have no menu item keep their
                    // state; each item then sets or clears its own bit.
                    var newvalue = _currentvalue;
                    foreach (var check in popup.Items)
                    {
                        var checkmenu = (CheckMenuItem)check;

                        HelperX.FlagSet(ref newvalue, (int)checkmenu.Tag, checkmenu.Checked);
                    }

                    // Assigning Value refreshes the label before the event fires, so handlers see
                    // the updated value.
                    if (newvalue != _currentvalue)
                    {
                        Value = (T)Enum.ToObject(typeof(T), newvalue);

                        var low = OnNewValue;
                        if (low != null)
                        {
                            low(Value);
                        }
                    }
                };

                popup.Show(_button);
            };

            Items.Add(_button);
            Items.Add(_label);
        }

        public Dictionary<T, string> ValueLabels
        {
            get { return _valueLabels; }
            set
            {
                _valueLabels = value;
                // The keys become Values, and because _valueLabels is already assigned, Values
                // keeps these labels rather than building localized ones.
                Values = value.Keys.ToList();
            }
        }

        public List<T> Values
        {
	        get { return _values;}
            set
            {
	            _values = value;
                // Localized enum names are built only when no labels were supplied.
                if (_valueLabels == null)
                {
                    _valueLabels = new Dictionary<T, string>();
                    foreach (var swT in _values)
                    {
                        _valueLabels.Add(swT, LocalizedStrings.LocalizeEnum(swT as Enum));
                    }
                }

                // An empty list resets the selection to default(T), which shows the empty text.
                if (_values.Count == 0)
                {
                    Value = default(T);
                }
            }
        }

        public void Set(List<T> v)
        {
            if (v == null || v.Count == 0)
            {
                return;
            }

            // One value is shown directly. With several values the label reads "Mixed" and the
            // stored mask is left as it was.
            if (v.Count == 1)
            {
                Value = v.First();
            }
            else
            {
                _label.Text = "Mixed";
                HasValue = false;
            }
        }

        public bool HasValue
        {
            get { return hasValue; }
            private set { hasValue = value; }
        }

        public T Value
        {
            get
            {
                return (T)Enum.ToObject(typeof(T), _currentvalue);
            }

            set
            {
                HasValue = true;
                if (_values != null)
                {
                    int mask = value.ToInt32(CultureInfo.CurrentCulture);
                    // The sum of Values works as a mask of the allowed bits. For example, with 1,
                    // 2 and 4 the bounds are 7, so a value of 9 is stored as 1.
                    int bounds = _values.Sum(v => v.ToInt32(CultureInfo.CurrentCulture));

                    _currentvalue = mask & bounds;
                }
                else
                {
	                _currentvalue = value.ToInt32(CultureInfo.CurrentCulture);
                }

                // A mask of zero shows the "none" text and skips building the description list.
                if (_currentvalue == 0)
                {
                    _label.Text = AppResources.TextNone;
                    return;
                }

                // Does work only if value is a kind of bit field with single bits
                try
                {
                    // Without Values, the enum's own name is shown. Otherwise the label lists the
                    // description of each value in Values whose bit is set.
                    var descriptions = _values == null
                        ? new[] { value.ToString() }
                        : _values.Where(this.IsSet).Select(this.GetDescriptionValue);
                    _label.Text = string.Join(", ", descriptions);
                }
                catch (System.Exception)
                {
                    // If building the label throws, the picker falls back to the first value in
                    // Values.
                    Value = _values.FirstOrDefault();
                }
            }
        }

        public override bool Enabled
        {
            set
            {
                _button.Enabled = value;
                _label.Enabled = value;
            }
        }

        private bool IsSet(T swT)
        {
            return HelperX.IsFlagSet(_currentvalue, Convert.ToInt32(swT));
        }

        private string GetDescriptionValue(T swT)
        {
            // An option without a label shows its own name.
            return _valueLabels != null && _valueLabels.TryGetValue(swT, out string label) ? label : swT.ToString();
        }

        public delegate void ValueChangedDelegate(T value);
    }
}
