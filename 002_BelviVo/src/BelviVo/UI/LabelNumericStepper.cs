/*
 * Wraps a numeric stepper that shows one shared value for several items or marks them as
 * differing. When the list given to SetValue holds differing values, _isMulti is set and the text
 * is hidden by painting it in the background colour. A later user edit restores the colour and
 * clears the flag before OnNewValue is raised. _noevent keeps programmatic writes from reaching
 * the handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.PerformanceData;
using System.Security.AccessControl;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
    /// <summary>
    /// Label followed by Numeric Stepper
    /// Multi
    /// To check if value was Multi, just use HasValue...
    /// Will be set if user has changed it.
    ///
    /// Note Max/Min
    ///      Increment/Precision/Formatstring
    /// </summary>
    public partial class LabelNumericStepper : StackLayout
    {
        private Label label;
        private NumericStepper _numeric;

        private Color _textColor;

        private bool _isMulti;

        private bool _noevent;

        public delegate void ValueChangedDelegate(Control sender);

        public event ValueChangedDelegate OnNewValue;

        public double Value { get { return _numeric.Value; } set { _numeric.Value = value; } }

        public bool HasValue { get { return _isMulti == false; } }

        public void SetValue(List<double> v)
        {
            _noevent = true;
            // With an empty list the value stays 0, and the colour and _isMulti keep their earlier
            // state.
            Value = 0;
            for (int i = 0; i < v.Count; i++)
            {
                if (i == 0)
                {
                    Value = v[i];
                    _numeric.TextColor = _textColor;
                    _isMulti = false;
                }
                else
                {
                    // For example, [2.5, 2.5, 3] shows 2.5 until 3 differs; then the digits are
                    // hidden, though 2.5 remains the stored Value.
                    if (Value != v[i])
                    {
                        _numeric.TextColor = _numeric.BackgroundColor;
                        _isMulti = true;
                        break;
                    }
                }
            }
            _noevent = false;
        }

        public void SetValue(double v)
        {
            _noevent = true;
            Value = v;
            _noevent = false;
        }


        private void _numeric_ValueChanged(object sender, EventArgs e)
        {
            if (_noevent) return;

            // Any edit by the user means the shown number is now the value for every item.
            if (_isMulti)
            {
                // "unMulti" it
                _numeric.TextColor = _textColor;
                _isMulti = false;
            }

            ValueChangedDelegate dele = OnNewValue;
            if (dele == null) return; // Nothing registered to receive update
            dele(_numeric);
        }

    }
}
