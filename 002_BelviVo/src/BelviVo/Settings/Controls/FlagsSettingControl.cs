/*
 * Wraps a FlagsPicker around a settings object. The choices come from a List<T> property named by
 * members, and the current value comes from the property named by member. Each newly picked value
 * is written back by reflection before ValueChangedAction is called.
 */
using System;
using System.Reflection;
using BelviVo.UI;

namespace BelviVo.Settings.Controls
{
    internal class FlagsSettingControl<T> : FlagsPicker<T> where T : struct, IConvertible
    {
        public FlagsSettingControl(string text, object settingsclass, string member, string members) : base(text, 0, 0)
        {
            var vlEnum =settingsclass.GetType().GetProperty(members).GetValue(settingsclass);
            Values = (System.Collections.Generic.List<T>)vlEnum;

            PropertyInfo prop = settingsclass.GetType().GetProperty(member);
            var selE = prop.GetValue(settingsclass);
            Value = (T)selE;

            OnNewValue += v =>
                {
                    prop.SetValue(settingsclass, v);

                    var vc = ValueChangedAction;
                    if (vc == null)
                        return;

                    // The sender passed here is null, not this control.
                    vc(null, v);
                };
        }

       

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
    }
}
