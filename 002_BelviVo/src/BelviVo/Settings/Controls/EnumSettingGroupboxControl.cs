using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BelviVo.Settings.Controls
{
    /// <summary>
    /// Only exposes the change callback shared by all setting controls.
    /// </summary>
    class EnumSettingGroupboxControl<T> : GroupBox, ISettingsControl
    {

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        /// <summary>
        /// One radio button per value, labelled by the label at the same index; enabled holds one
        /// flag per value (null: all enabled). changed is called with the value shown at the start
        /// and with every value chosen.
        /// </summary>
        public EnumSettingGroupboxControl(string text, object settingsclass, string member, List<T> values, List<string> labels,
            List<bool> enabled = null, Orientation orientation = Orientation.Vertical, Action<object, object> changed = null)
        {
            PropertyInfo prop = settingsclass.GetType().GetProperty(member);
            object current = prop.GetValue(settingsclass);

            var layout = new StackLayout { Orientation = orientation, Spacing = 4, Padding = new Padding(4) };
            RadioButton first = null;
            for (int i = 0; i < values.Count; i++)
            {
                T value = values[i];
                var rb = new RadioButton(first)
                {
                    Text = labels != null && i < labels.Count ? labels[i] : value.ToString(),
                    Checked = Equals(value, current),
                    Enabled = enabled == null || i >= enabled.Count || enabled[i]
                };
                if (first == null)
                    first = rb;
                rb.CheckedChanged += (s, e) =>
                {
                    if (!rb.Checked)
                        return;
                    prop.SetValue(settingsclass, value);
                    changed?.Invoke(this, value);
                    ValueChangedAction?.Invoke(this, value);
                };
                layout.Items.Add(rb);
            }

            Text = text;
            Content = layout;
            changed?.Invoke(this, current);
        }

    }
}
