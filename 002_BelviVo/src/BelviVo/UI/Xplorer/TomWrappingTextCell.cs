/*
 * Supplies a custom grid cell whose control is a new word-wrapping Eto label with fixed text,
 * built in OnCreateCell.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Text wrapping text cell implementation
    /// </summary>
    class TomWrappingTextCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs aest)
        {
            Label lktt = new Label();
            // Code point 0x1F4A9 lies above 0xFFFF, so ConvertFromUtf32 returns a two-char
            // surrogate pair, which is placed between two double-quote characters.
            lktt.Text = ((global::System.Char)0x0022 + global::System.Char.ConvertFromUtf32(0x1F4A9) + (global::System.Char)0x0022);

            // Word mode lets the label break its text across lines at word boundaries.
            lktt.Wrap = WrapMode.Word;

            return lktt;
        }
    }
}
