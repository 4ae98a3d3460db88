/*
 * Binds an OptionPicker, which this class itself is, to a settings property found by name through
 * reflection. It loads the labels, optional image resource names, values and current value. Each
 * new choice is then written back to the property and passed on to the callback.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BelviVo.UI;

namespace BelviVo.Settings.Controls
{
    internal class PickerSettingControl<T> : OptionPicker<T>, ISettingsControl
    {
        public PickerSettingControl(string text, object settingsclass, string member, List<T> values, List<string> labels,  int labelWidthChars = 0, int labelWidthForced = 0, int forceTextFieldWidth = 0,
                                    Action<object, object> valueChangedAction = null, bool doNotInvokeChangedAction = true, List<string> valueImageRecource = null ) : 
            
            base(text, labelWidthForced, forceTextFieldWidth, labelWidthChars)
        {
            PropertyInfo prop = settingsclass.GetType().GetProperty(member);      
            var selE = (T)prop.GetValue(settingsclass);
            this.ValueImageRecource = valueImageRecource;
            this.ValueLabels = labels;
            this.Values = values;
            this.SelectedItem = selE;

            this.ValueChangedAction = valueChangedAction;
            // The initial call with the current value happens only when doNotInvokeChangedAction
            // is true, which is its default.
            if (doNotInvokeChangedAction)
            {
                ValueChangedAction?.Invoke(this, selE);
            }

            // The handler is attached after SelectedItem is set, so that initial assignment never
            // reaches it.
            OnNewValue += v =>
            {
                prop.SetValue(settingsclass, v);

                var vc = ValueChangedAction;
                if (vc == null)
                    return;

                vc(this, v);
            };
        }

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
    }
}
