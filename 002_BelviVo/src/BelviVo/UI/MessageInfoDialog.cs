/*
 * Opens a window with a read-only text area that shows the given text; info must be a string or
 * null, or the cast throws.
 */
using BelviVo.UI.Controls;
using Eto.Forms;

namespace BelviVo.UI
{
    public class MessageInfoDialog
    {
        public static void Show(object info, string Title = "Info")
        {
            TextArea textarea = new TextArea { ReadOnly = true };
            textarea.Text = (string)info;
            var layout = StandardLayouts.VerticalMargin(textarea);

            var f = new Controls.FormEx(Title, layout, true, true);
            f.Show();
        }
    }
}
