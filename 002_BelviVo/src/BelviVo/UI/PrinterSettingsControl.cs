/*
 * Lets the user pick printer settings through a print dialog and shows a text summary of them in a
 * label. Settings live in one static property, so every instance shares them. On Ok the dialog's
 * settings replace the shared ones, and the summary is refreshed and OnNewValue raised on the UI
 * thread.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;
using Color = Eto.Drawing.Color;

namespace BelviVo.UI
{
    public partial class PrinterSettingsControl : Panel
    {
        Button _printerButton;
        public delegate void ValueChangedDelegate(PrintSettings settings);
        public event ValueChangedDelegate OnNewValue;
        /// <summary>
        /// Shared by all instances, yet only the instance whose dialog changed it refreshes its
        /// label and raises its event.
        /// </summary>
        static PrintSettings _settings;
        public static PrintSettings Settings { get { return _settings; } set { _settings = value; } }
        Label _printSettings;

        void OnChangePrinterClick()
        {
            var pd = new PrintDialog() { PrintSettings = Settings, AllowSelection = false, AllowPageRange = false };
            if (pd.ShowDialog(this.Content) == DialogResult.Ok)
            {
                Settings = pd.PrintSettings;
                updateUI();
            }
        }

        private void updateUI()
        {
            // Invoke marshals ShowSettings onto the UI thread.
            Eto.Forms.Application.Instance.Invoke(new Action(ShowSettings));
        }

        private void Print_Click(object sender, EventArgs e)
        {
            OnChangePrinterClick();
        }

        private void ShowSettings()
        {
            // Settings must be non-null here; a looked-up text is shown when MorePrintSettings is
            // null.
            _printSettings.Text = Settings.MorePrintSettings != null ? Settings.MorePrintSettings.ToString() : Wj.SJ0.Q903(138970);
            if (OnNewValue != null) OnNewValue(Settings);
        }
    }
}
