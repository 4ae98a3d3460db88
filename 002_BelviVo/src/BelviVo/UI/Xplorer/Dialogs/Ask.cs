/*
 * Shows a modal dialog with a message label above a text box prefilled with the current name, and
 * returns the entered name once the dialog closes.
 */
using System;
using System.Threading.Tasks;
using static QvLoc.Resources.Resources7;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class Ask
    {

        public static async Task<string> AskForName(String message, String currentname)
        {
            var txtName = new TextBox { Text = currentname};
            // Stays null unless the action below stores a non-empty entry, so callers receive null
            // when the box is left blank or the action never runs.
            var newname = null as String;
            var l = new Label { Text = message};
            var layout = new StackLayout
            {
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Orientation = Orientation.Vertical,
                Spacing = 6,
                Padding = 6,
                Items = {l, (Control)StandardLayouts.CenterVertical(new object[] { new StackLayoutItem(txtName, expand: true) })}
            };

            Action action = delegate
            {
                // Empty text is skipped, so an empty string is never returned.
                if (!String.IsNullOrEmpty((string)txtName.Text))
                {
                    newname = (string)txtName.Text;
                    return;
                }
            };

            var d = new DialogEx(r3859, r3829, layout, "", action, true, true, false);
            d.OnlyCloseButton();
            await d.ShowModalAsync();

            return newname;
        }
    }
    
}
