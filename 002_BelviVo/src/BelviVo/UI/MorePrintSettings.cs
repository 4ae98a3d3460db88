using System;

namespace BelviVo.UI
{
    /// <summary>
    /// What Eto's print settings do not tell: the printer's name, its printable area in
    /// millimetres and its resolution in dots per inch.
    /// </summary>
    public class MorePrintSettings
    {
        public string PrinterName { get; set; }
        public double PrintableAreaWidth { get; set; }
        public double PrintableAreaHeight { get; set; }
        public int ResolutionY { get; set; }

        public override string ToString()
        {
            return PrinterName;
        }
    }
}
