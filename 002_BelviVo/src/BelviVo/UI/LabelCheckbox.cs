/*
 * Wraps a checkbox whose nullable value stands for checked, unchecked or mixed across several
 * items. Each SetValue call raises the _noevent flag around its writes so the check-change
 * handlers stay silent, and only changes made while the flag is clear reach OnNewValue.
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
    /// Label followed by Checkbox
    /// Multi
    /// To check if value was Multi, just use HasValue...
    /// Will be set if user has changed it.
    /// </summary>
    public partial class LabelCheckbox : StackLayout
    {
        private CheckBox _check;

        /// <summary>
        /// Set only while a SetValue call runs; while it is true, both handlers return before
        /// raising OnNewValue.
        /// </summary>
        private bool _noevent;

        public delegate void ValueChangedDelegate(Control sender);

        public event ValueChangedDelegate OnNewValue;

        /// <summary>
        /// Null means not set
        /// </summary>
        public bool? Value
        {
            get { return _check.Checked; }
            set { _check.Checked = value; }
        }

        public bool IsChecked
        {
            get
            {
                // Treats the mixed (null) state as unchecked.
                bool? r = Value;
                if (r != null)
                    return (bool)r;
                return false;
            }
        }

        public bool HasValue { get { return _check.Checked!=null; } }

        /// <summary>
        /// Collapses several items' values into one: the first sets the box, and any later value
        /// that differs sets null and stops the scan. For example, [true, true, false] ends as
        /// null, and an empty list leaves null.
        /// </summary>
        public void SetValue(List<bool> v)
        {
            _noevent = true;
            Value = null;
            for (int i = 0; i < v.Count; i++)
            {
                if (i == 0)
                {
                    Value = v[i];
                }
                else
                {
                    if (Value != v[i])
                    {
                        Value = null;
                        break;
                    }
                }
            }
            _noevent = false;
        }

        public void SetValue(bool v)
        {
            _noevent = true;
            Value = v;
            _noevent = false;
        }


        private void handle_CheckedChanged(object sender, EventArgs e)
        {
            if (_noevent) return;
            // Copies the event to a local so the null check and the call use the same delegate.
            ValueChangedDelegate dele = OnNewValue;
            if (dele == null) return; // Nothing registered to receive update
            dele(_check);
        }

        private void handle_ValueChanged(object sender, EventArgs e)
        {
            if (_noevent) return;
            ValueChangedDelegate dele = OnNewValue;
            if (dele == null) return; // Nothing registered to receive update
            dele(_check);
        }

    }
}
