/*
 * Shows a label and a text or password box bound by reflection to a named property, and writes
 * each edit back according to the type argument T. Strings are stored as typed, while int and
 * double are stored only when the text parses, so the property keeps its last valid number.
 * ValueChangedAction is told of every edit with the raw text, whether or not it was stored.
 */
using Eto.Forms;
using System;
using System.Reflection;

namespace BelviVo.Settings.Controls
{
    class NumericSettingControl<T> : StackLayout, ISettingsControl
    {
        TextControl _textbox;

        public void Set(String s)
        {
            _textbox.Text = s;
        }

        public String Text()
        {
            return _textbox.Text;
        }

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        public NumericSettingControl(String label, object settingsclass, String propertyname, int spacing = 0, int labelsizepixels = 0,
            int textboxsizepixels = 0, bool password = false) : base()
        {
            PropertyInfo prop = settingsclass.GetType().GetProperty(propertyname);
            Object val = prop.GetValue(settingsclass);

            if (password) _textbox = new PasswordBox();
            else _textbox = new TextBox();
            _textbox.Text = (val != null ? val.ToString() : null);
            _textbox.TextChanged += (s, e) =>
            {
                String i = _textbox.Text.ToString();
                // For any other T nothing is written. With T = int, typing "12a" after "12" leaves
                // the property at 12 but still reports "12a".
                if (typeof(T) == typeof(String))
                    prop.SetValue(settingsclass, i);

                if (typeof(T) == typeof(int))
                    if (int.TryParse(i, out int j))
                        prop.SetValue(settingsclass, j);

                if (typeof(T) == typeof(Double))
                    if (double.TryParse(i, out double j))
                        prop.SetValue(settingsclass, j);


                var a = ValueChangedAction;
                if (a != null) a(this, i);
            };
            Eto.Forms.Label lbl = new Label();
            lbl.Text = label + ":";

            base.Padding = 0;
            base.Spacing = 6;
            base.Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem(lbl, VerticalAlignment.Center, false));
            if (labelsizepixels > 0) lbl.Width = labelsizepixels;

            // With no fixed width the text box fills the rest of the row; otherwise it keeps the
            // given width.
            Items.Add(new StackLayoutItem(_textbox, VerticalAlignment.Center, textboxsizepixels == 0));

            if (textboxsizepixels > 0) _textbox.Width = textboxsizepixels;

        }
    }
}
