/*
 * Hosts an OptionPicker inside a Panel and binds its selection to a settings property found by
 * name through reflection. The current value is read once and selected, and the optional callback
 * runs with it straight away. After that, each user choice is written back to the property before
 * the callback runs again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI;

namespace BelviVo.Settings.Controls
{
    internal class PickerSettingContro_Panel<T> : Panel, ISettingsControl
    {
        public PickerSettingContro_Panel(string text, object settingsclass, string member, List<T> values, List<string> labels,  int labelWidthChars = 0, int labelWidthForced = 0, int forceTextFieldWidth = 0,
                                          Action<object, object> valueChangedAction = null)
        {
            if (labelWidthChars > 0)
            {
                // Here labelWidthChars is used as a left padding in pixels, which shifts the whole
                // picker to the right.
                this.Padding = new Padding(labelWidthChars,0,0,0);
            }

            PropertyInfo prop = settingsclass.GetType().GetProperty(member);      
            var selE = (T)prop.GetValue(settingsclass);
 
            var panel = new OptionPicker<T>(text, labelWidthForced, forceTextFieldWidth, 0);
            panel.ValueLabels = labels;
            panel.Values = values;
            panel.SelectedItem = selE;
            
            ValueChangedAction = valueChangedAction;
            ValueChangedAction?.Invoke(this, selE);

            panel.OnNewValue += v =>
            {
                prop.SetValue(settingsclass, v);

                var vc = ValueChangedAction;
                if (vc == null)
                    return;

                vc(this, v);
            };    

            Content = panel;
        }

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
    }
}
