using Eto.Forms;
using System;

namespace BelviVo.Settings.Controls
{
    partial class NumericStepperSettingControl
    {
        /// <summary>
        /// The stepper with its label in front; a size of 0 leaves that width automatic.
        /// </summary>
        public NumericStepperSettingControl(String label, object settingsclass, String propertyname,
            double minvalue, double maxvalue, int idecimalplaces, double stepincrement, int spacing = 0, int labelsizepixels = 0,
            int textboxsizepixels = 0)
            : this(label, settingsclass, propertyname, minvalue, maxvalue, idecimalplaces, stepincrement, textboxsizepixels > 0 ? textboxsizepixels : -1)
        {
            Eto.Forms.Label lbl = new Label();
            lbl.Text = label + ":";
            if (labelsizepixels > 0) lbl.Width = labelsizepixels;
            if (spacing > 0) Spacing = spacing;

            Items.Insert(0, new StackLayoutItem(lbl, VerticalAlignment.Center, false));
        }
    }
}
