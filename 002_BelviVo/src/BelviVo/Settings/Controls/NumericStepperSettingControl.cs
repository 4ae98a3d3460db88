/*
 * Binds a numeric stepper, limited to the given range, step and decimal places, to a named
 * property through reflection, and on each change stores and reports the value as an int.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Reflection;

namespace BelviVo.Settings.Controls
{
    partial class NumericStepperSettingControl : StackLayout, ISettingsControl
    {
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        public NumericStepperSettingControl(String label, object settingsclass, String propertyname,
            double minvalue, double maxvalue, int idecimalplaces,double stepincrement,int widthpixels) : base()
        {
            PropertyInfo prop = settingsclass.GetType().GetProperty(propertyname);
            NumericStepper textbox = new NumericStepper();
            textbox.MinValue = minvalue;
            textbox.MaxValue = maxvalue;
            textbox.DecimalPlaces = idecimalplaces;
            textbox.Increment = stepincrement;
            textbox.Value = Convert.ToDouble(prop.GetValue(settingsclass));
            textbox.Width = widthpixels;
            textbox.ValueChanged += (s, e) =>
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // one: 2.5 becomes 2 and 3.5 becomes 4, so decimal places shown in the stepper are
                // not kept.
                int i = (int)Convert.ToInt32(textbox.Value);
                prop.SetValue(settingsclass, i);

                var a = ValueChangedAction;
                if (a != null) a(this, i);
            };
            this.Padding = new Padding(0);
            this.Spacing = 6;
            this.Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem(textbox, HorizontalAlignment.Left));
        }

    }
}
