using Eto.Forms;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// A button of the style page (set or apply the default style).
    /// </summary>
    public class ButtonStyle : Button
    {
        /// <summary>
        /// A table row with the button at its left; the rest of the row stays empty.
        /// </summary>
        public TableRow StyleButton()
        {
            return new TableRow(new TableCell(this), new TableCell(null, true));
        }
    }
}
