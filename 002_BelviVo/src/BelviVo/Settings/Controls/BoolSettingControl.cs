/*
 * Binds a labelled checkbox to a boolean property found by name through reflection. The box starts
 * from the property's value, and each toggle writes the new state back and then reports it to
 * ValueChangedAction.
 */
using Eto.Drawing;
using Eto.Forms;
using System;

namespace BelviVo.Settings.Controls
{
    class BoolSettingControl : Panel, ISettingsControl
    {
        public CheckBox Checkbox;
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        public BoolSettingControl(String label, object settingsclass, String propertyname, int xmargin = 0) : base()
        {
            System.Reflection.PropertyInfo prop = settingsclass.GetType().GetProperty(propertyname);

            // Convert.ToBoolean accepts any convertible value, and a null property value gives
            // false.
            bool check = Convert.ToBoolean(prop.GetValue(settingsclass));

            Checkbox = new CheckBox();
            Checkbox.Checked = check;
            Checkbox.Text = label;
            Checkbox.CheckedChanged += (s, e) =>
            {
                prop.SetValue(settingsclass, Checkbox.Checked);
                var a = ValueChangedAction;
                if (a != null) a(this, Checkbox.Checked.Value);
            };

            this.Content = Checkbox;

            this.Padding = new Padding(xmargin, 0,0,0);
        }
    }
}
