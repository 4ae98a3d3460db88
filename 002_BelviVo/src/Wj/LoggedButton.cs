/*
 * An Eto.Forms button that logs each click through tFO.f5R before normal handling. The entry is
 * labelled by the button text, else its tooltip, else a width-based fallback.
 */
using System;
using Eto.Forms;

namespace Wj
{
    public class LoggedButton : Eto.Forms.Button
    {
        protected override void OnClick(EventArgs e)
        {
            var tip = this.Text;
            if (string.IsNullOrEmpty(tip))
            {
                tip = this.ToolTip;
                if (string.IsNullOrEmpty(tip))
                {
                    tip = SJ0.Q903(14608) + this.Width;
                }
            }

            tFO.f5R(tFO.ebf.ButtonClick, tip, 0, "");
            
            // Logging runs before base.OnClick, so the entry is written even if a Click handler
            // fails.
            base.OnClick(e);
        }
    }
}
