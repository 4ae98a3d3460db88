using System;
using Eto.Forms;

namespace BelviVo.UI
{
    public static class PrintSettingsExtensions
    {
        extension(PrintSettings a_settings)
        {
            /// <summary>
            /// Read from the platform's print dialog behind the settings (WPF); null where there
            /// is none or no printer.
            /// </summary>
            public MorePrintSettings MorePrintSettings
            {
                get
                {
                    if (a_settings?.ControlObject is not System.Windows.Controls.PrintDialog dialog)
                        return null;
                    try
                    {
                        var queue = dialog.PrintQueue;
                        if (queue == null)
                            return null;
                        // WPF measures in 1/96 inch.
                        return new MorePrintSettings
                        {
                            PrinterName = queue.FullName,
                            PrintableAreaWidth = dialog.PrintableAreaWidth * 25.4 / 96,
                            PrintableAreaHeight = dialog.PrintableAreaHeight * 25.4 / 96,
                            ResolutionY = dialog.PrintTicket?.PageResolution?.Y ?? 96
                        };
                    }
                    catch (System.Printing.PrintQueueException)
                    {
                        return null;
                    }
                }
            }
        }
    }
}
