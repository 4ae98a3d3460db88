using Eto.Forms;

namespace BelviVo.UI
{
    public partial class PrinterSettingsControl
    {
        /// <summary>
        /// The chosen printer and paper, with a button to change them; in a row, or with
        /// sideBySide false the button below the text.
        /// </summary>
        public PrinterSettingsControl(bool sideBySide)
        {
            if (Settings == null)
                Settings = new PrintSettings();
            _printSettings = new Label();
            _printerButton = new Button { Text = "..." };
            _printerButton.Click += Print_Click;
            Content = sideBySide
                ? StandardLayouts.CenterVertical(_printerButton, _printSettings)
                : StandardLayouts.VerticalMargin(_printSettings, _printerButton, new Eto.Drawing.Padding(0));
            ShowSettings();
        }
    }
}
