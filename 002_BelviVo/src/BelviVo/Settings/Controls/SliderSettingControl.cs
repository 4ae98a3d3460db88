/*
 * Binds a LabelSlider to a numeric settings property found by name. The value is read once and
 * converted to int. Each slider change writes the current int back by reflection and passes it to
 * ValueChangedAction.
 */
using System;
using System.Reflection;
using Eto.Forms;
using BelviVo.UI;

namespace BelviVo.Settings.Controls
{
    internal class SliderSettingControl : LabelSlider, ISettingsControl
    {
        public SliderSettingControl(string text, object settingsclass, string member, int min, int max, bool precise, int labelWidthChars = 0, int labelWidthForced = 0,int forceTextFieldWidth = 0) : base(text, min, min, max,0, false, precise, labelWidthForced, forceTextFieldWidth, LabelSlider.ValueMode.None) 
        {
            PropertyInfo prop = settingsclass.GetType().GetProperty(member);
            var v = prop.GetValue(settingsclass);
            // Convert.ToInt32 accepts any convertible type and rounds halves to the nearest even
            // number, so a stored 2.5 shows as 2 and 3.5 shows as 4.
            Value = Convert.ToInt32(v);

            OnNewValue += s =>
            {
                var val = Convert.ToInt32(Value);
                prop.SetValue(settingsclass, val);

                var vc = ValueChangedAction;
                if (vc == null)
                    return;

                vc(this, val);
            };
        }

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
    }
}
