/*
 * Binds an Eto ColorPicker to an int property on the settings object, found by name through
 * reflection, and lays out a label and the picker as one horizontal row. The stored int is read
 * once as an ARGB color. Each picker change writes the new ARGB int straight back to the property
 * and then calls ValueChangedAction, if one is set.
 */
using System;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.Settings.Controls
{
    internal class ColorSettingControl : StackLayout, ISettingsControl
    {
        public ColorSettingControl(string text, object settingsclass, string member, int labelWidthChars = 0, int labelWidthForced = 0)
        {
            this.Padding = 0;
            this.Spacing = 6;
            this.Orientation = Orientation.Horizontal;

            var colpicker = new ColorPicker { AllowAlpha = true};

            PropertyInfo prop = settingsclass.GetType().GetProperty(member);
            var v = prop.GetValue(settingsclass);

            // The property value must be a boxed int, because the unboxing cast fails for any
            // other type.
            colpicker.Value = Color.FromArgb((int)v);

            colpicker.ValueChanged += (s, e) =>
            {
                var col = colpicker.Value;
                var val = col.ToArgb();

                prop.SetValue(settingsclass, val);

                var vc = ValueChangedAction;
                if (vc == null)
                    return;

                vc(this, val);
            };


            Label label = new Label { Text = text + ":" };
            if (labelWidthForced > 0)
            {
                label.Width = labelWidthForced;
            }
            Items.Add(new StackLayoutItem { Control = label, VerticalAlignment = VerticalAlignment.Center });

            Items.Add(new StackLayoutItem { Control = colpicker, VerticalAlignment = VerticalAlignment.Center });
        }

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
    }
}
