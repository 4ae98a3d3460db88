/*
 * Replaces the expander's content setter so that any Panel put inside has its padding set to zero
 * first.
 */
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class ExpanderEx : Expander
    {
        public new Control Content
        {
            get { return base.Content; }
            set
            {
                if (value is Panel)
                    (value as Panel).Padding = new Eto.Drawing.Padding(0);
                base.Content = value;
            }
        }
    }
}
