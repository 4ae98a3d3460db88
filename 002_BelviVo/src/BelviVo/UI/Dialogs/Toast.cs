/*
 * Declares a form whose constructor sets nothing, so it is a plain Eto form.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.UI.Dialogs
{
    public class Toast : Form
    {
        public Toast()
        {
        }
    }
}
