/*
 * Builds the about dialog's content: an icon for the current version, a read-only wrapping text
 * box that takes the spare height, and a bottom row with an option picker and the dialog's default
 * button. Choosing an option replaces the text with the about block, the diagnose messages, the
 * release notes or the license text, then moves the caret back to the start. On load, the dialog
 * size is restored relative to the main window.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Diagnose;
using BelviVo.UI;
using BelviVo.UI.Icons;

namespace BelviVo
{
    /// <summary>
    /// AboutDialog zeigt die Laufzeitumgebung an
    /// </summary>
    public class AboutDialog : Dialog
    {
        enum ViewOption { About, Diagnose, ReleaseNotes, License }

        static AboutDialog _this;

        #region Eto Events
        ////********************************************************************
        protected override void OnLoad(EventArgs a)
        ////********************************************************************
        {
            base.OnLoad(a);
            // The size is restored only after base.OnLoad has run, with the main window as
            // reference.
            EtoHelper.SizeRestore(this, QvxApp.MainWindow);
        }
        #endregion

        #region static

        ////********************************************************************
        private string AboutText
        ////********************************************************************
        {
            get
            {
                // Gathers the imprint, assembly infos, about info, account info and credits, in
                // that order; only the first three get an extra Environment.NewLine appended,
                // which sets them apart from the block that follows.
                string msg = "";
                LanraVia.HelperX.AddLine(ref msg, QvxApp.OemConfig.Impressum + Environment.NewLine);
                LanraVia.HelperX.AddLine(ref msg, HelperAssemblies.AllAssemblyInfos + Environment.NewLine);
                LanraVia.HelperX.AddLine(ref msg, QvxApp.AboutInfo + Environment.NewLine);
                LanraVia.HelperX.AddLine(ref msg, QvxApp.AccountManager.GetAccountInfo());
                LanraVia.HelperX.AddLine(ref msg, LanraVia.Credits.CreditList());

                return msg;
            }
        }
        #endregion
        #region steuerung

        Control VfC()
        {
            ////********************************************************************

            TableLayout tl = new TableLayout()
            {
            };
            tl.Spacing = new Size(5, 5);
            tl.Padding = 6;

            var browser = new ImageView { Image = IconFactory.GetToolbarIcon(QvxApp.ActualVersion.GetIconName(), 0) };
            tl.Rows.Add(browser);

            var txt = new TextBoxReadonly();
            txt.Wrap = true;
            // ScaleHeight gives this row all extra vertical space, so the text box grows with the
            // dialog while the icon and the button row keep their size.
            tl.Rows.Add(new TableRow(txt) { ScaleHeight = true });

            var pck = new OptionPicker<ViewOption>("");
            // The picker lists License before ReleaseNotes, unlike the enum order, and starts with
            // About selected.
            pck.SetValues(new List<ViewOption>() { ViewOption.About, ViewOption.Diagnose, ViewOption.License, ViewOption.ReleaseNotes }, ViewOption.About);
            pck.OnNewValue += (ViewOption v) =>
            {
                switch (v)
                {
                    case ViewOption.About: txt.Text = AboutText; break;
                    case ViewOption.Diagnose: txt.Text = QvxApp.Diagnose.GetAllMessages(EventType.Debug); break;
                    case ViewOption.ReleaseNotes: txt.Text = Helper.ReleaseNotes; break;
                    case ViewOption.License: txt.Text = Helper.LicenseText; break;
                }
                // Resetting the caret after each switch shows the new text from its beginning
                // rather than at the position left in the previous text.
                txt.CaretIndex = 0;
            };

            tl.Rows.Add(StandardLayouts.CenterVertical(new object[] { pck, null, DefaultButton }));

            return tl;
            ////end
            ////********************************************************************
        }

        ////********************************************************************
        private void CloseButton_Click(object sender, EventArgs e)
        ////********************************************************************
        {
            Close();
        }
        #endregion

    }
}
