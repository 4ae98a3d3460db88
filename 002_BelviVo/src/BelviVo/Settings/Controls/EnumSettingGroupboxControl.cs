using Eto.Drawing;
using Eto.Forms;
using System;

namespace BelviVo.Settings.Controls
{
    /// <summary>
    /// Only exposes the change callback shared by all setting controls.
    /// </summary>
    class EnumSettingGroupboxControl<T> : GroupBox, ISettingsControl
    {

        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

    }
}
