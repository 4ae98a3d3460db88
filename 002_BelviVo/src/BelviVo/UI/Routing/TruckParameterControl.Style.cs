using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Icons;
using LanraVia.Navi.Profiles;

namespace BelviVo.UI.Routing
{
    public partial class TruckParameterControl
    {
        /// <summary>
        /// A panel with an empty truck until SetProfile gives it the truck of a profile.
        /// </summary>
        public TruckParameterControl()
            : this(new Truck(), null)
        {
        }

        /// <summary>
        /// Gives the control the style of the given name, so the platform can draw it as such.
        /// </summary>
        private static void SetOwnClass(Control control, string style)
        {
            control.Style = style;
        }

        /// <summary>
        /// The panel shows only while it has truck values; SetProfile shows it for truck profiles.
        /// </summary>
        private static void InitTruckparameters(TruckParameterControl control)
        {
            control.Visible = control._parameter != null;
        }

        private static Image GetEditButton()
        {
            return IconFactory.GetToolbarDynamicIcon("edit", 0, 2);
        }
    }
}
