/*
 * Shows modal dialogs that gather settings for a new connection and pass a newly built Connection
 * to a caller-supplied callback. Show picks the dialog from the connection type. Each dialog
 * stacks its input controls vertically, wraps them in a DialogEx and awaits ShowModalAsync. A
 * closure handed to DialogEx reads the controls when the dialog invokes it, so the Connection
 * reflects what was entered at that moment. In the dialogs with a test button, the test's outcome
 * sets whether the default button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Live.Cloud;
using LanraVia.Localization;
using ZensaLix.Cloud;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class NewConnection
    {
        /// <summary>
        /// Types other than cloud and ftp fall through both branches, so the returned task
        /// completes without showing any dialog.
        /// </summary>
        public static async Task Show(ConnectionType connectiontype, Action<Connection> refresh_action)
        {
            if (connectiontype == ConnectionType.cloud)
                await NewCloudConnection(refresh_action);
            else if (connectiontype == ConnectionType.ftp)
                await NewFtpConnection(refresh_action);
        }

        private static async Task NewFtpConnection(Action<Connection> refresh_action)
        {
            var leftWidth = 60;
            var rightWidth = 160;

            // The name box is pre-filled with a localized default; its text is trimmed only when
            // the Connection is built.
            LabelTextbox textboxName = new LabelTextbox(Wj.SJ0.Q903(8338), AppResources.NewQvmConnection, leftWidth, rightWidth, false, true, "");
            FtpConnectionParameter ftpparams = new FtpConnectionParameter();

            StackLayout iLayout = new StackLayout
            {
                Padding = new Padding(6), Spacing = 6, Orientation = Orientation.Vertical, Items =
                {
                    textboxName, ftpparams
                },
            };

            // The lambda captures the controls rather than their values, so Name and Source are
            // read when the dialog runs it, not when the layout is built; Source is taken from
            // ftpparams.IpPort as a whole.
            Action refreshtask = () =>
            {
                Connection connection = new Connection {Connectiontype = ConnectionType.ftp, Cloudprovider = Providers.FTP, Source = ftpparams.IpPort, Name = textboxName.Text.Trim()};
                refresh_action(connection);
            };

            DialogEx dt = new DialogEx(AppResources.ConnNewCloud, AppResources.FtpHintQvx, iLayout, AppResources.TextOK,
                refreshtask, true, true, false)
            {
                Size = new Size(350, 300),
            };
            dt.OnlyCloseButton();
            // Awaiting the modal dialog means the caller's awaited Show finishes only after this
            // dialog closes.
            await dt.ShowModalAsync();
        }

        private static async Task NewFtpServerConnection(Action<Connection> refresh_action)
        {
            // Declared before the button handler so the lambda can capture it; the handler only
            // dereferences it when the button is clicked, by which point the dialog has been
            // assigned below.
            DialogEx dialog = null;
            var leftWidth = 60;
            var rightWidth = 160;

            LabelTextbox textboxName = new LabelTextbox(Wj.SJ0.Q903(8338), AppResources.NewQvmConnection, leftWidth, rightWidth, false, true, "");
            LabelTextbox textboxIp = new LabelTextbox(Wj.SJ0.Q903(152398), Wj.SJ0.Q903(152406), leftWidth, rightWidth, false, true, "");
            LabelTextbox textboxPort = new LabelTextbox(Wj.SJ0.Q903(152438), Wj.SJ0.Q903(152450), leftWidth, rightWidth, false, true, "");
            ReportProgressControl report = new ReportProgressControl(false, false, false);

            Wj.IFu buttonTest = new Wj.IFu {Text = Wj.SJ0.Q903(144054)};
            buttonTest.Click += async (s, e) =>
            {
                // The address is built the same way as Source in refreshaction, so the address
                // that was tested matches the one stored in the Connection.
                string address = textboxIp.Text.Trim() + Wj.SJ0.Q903(10676) + textboxPort.Text.Trim();
                report.ReportProgress(AppResources.TextConnecting + Wj.SJ0.Q903(902) + address, (eReportStatus) 1, 0);
                FtpClient client = new FtpClient(address);
                // The report shows a connecting message first, then either a success message or
                // the client's own StatusText, depending on the result of Connect.
                bool connected = await client.Connect();
                if (connected)
                    report.ReportProgress(Wj.SJ0.Q903(13184), (eReportStatus) 2, 0);
                else
                    report.ReportProgress(client.StatusText, (eReportStatus) 5, 0);
                // Re-testing with bad values after a successful test disables the default button
                // again, since the flag follows the latest result.
                dialog.DefaultButton.Enabled = connected;
            };

            StackLayout iLayout = new StackLayout
            {
                Padding = new Padding(6), Spacing = 6, Orientation = Orientation.Vertical, Items =
                {
                    textboxName, textboxIp, textboxPort, buttonTest, report
                },
            };

            Action refreshaction = () =>
            {
                Connection connection = new Connection
                {
                    Connectiontype = ConnectionType.ftp,
                    Cloudprovider = Providers.FTP,
                    Source = textboxIp.Text.Trim() + Wj.SJ0.Q903(10676) + textboxPort.Text.Trim(),
                    Name = textboxName.Text.Trim()
                };
                refresh_action(connection);
            };

            dialog = new DialogEx(AppResources.ConnNewCloud, AppResources.FtpHintQvx, iLayout, AppResources.TextOK,
                refreshaction, true, true, false)
            {
                Size = new Size(350, 250)
            };
            // Starts disabled, so the default button stays unusable until a test in the click
            // handler succeeds.
            dialog.DefaultButton.Enabled = false;
            dialog.OnlyCloseButton();
            await dialog.ShowModalAsync();
        }

        private static async Task NewCloudConnection(Action<Connection> refresh_action)
        {
            DialogEx dialog = null;
            var leftWidth = 60;
            var rightWidth = 160;

            LabelTextbox textboxName = new LabelTextbox(Wj.SJ0.Q903(8338), AppResources.NewCloudConnection, leftWidth, rightWidth, false, true, "");
            OptionPicker<Providers> providerpicker = new OptionPicker<Providers>(Wj.SJ0.Q903(138216), leftWidth, rightWidth, 0);
            // The labels and values are paired by position, so both lists must keep the same order
            // and length.
            providerpicker.ValueLabels = new List<string> {Wj.SJ0.Q903(188168), Wj.SJ0.Q903(188188)};
            providerpicker.Values = new List<Providers> {(Providers) 2, (Providers) 1};
            // Selecting the first value up front means SelectedItem is set even when the user
            // never touches the picker, so the test button and refreshaction can read it directly.
            providerpicker.SelectedItem = Enumerable.First((IEnumerable<Providers>) providerpicker.Values);

            ReportProgressControl report = new ReportProgressControl(false, false, false);

            Wj.IFu buttonTest = new Wj.IFu {Text = AppResources.FtpHintCloud};
            buttonTest.Click += async (s, e) =>
            {
                report.ReportProgress(AppResources.TextConnecting + Wj.SJ0.Q903(902) + providerpicker.SelectedItem.ToString(), (eReportStatus) 1, 0);
                // Services are created for whichever provider is selected at click time, with an
                // empty second argument, and the result is cast to ICloudServices before Connect
                // is called.
                ICloudServices services = (ICloudServices) CloudTools.CreateCloudServices(providerpicker.SelectedItem, "");
                bool connected = await services.Connect();
                if (connected)
                    report.ReportProgress(Wj.SJ0.Q903(13184), (eReportStatus) 2, 0);
                else
                    report.ReportProgress(services.StatusText, (eReportStatus) 5, 0);
                dialog.DefaultButton.Enabled = connected;
            };

            StackLayout iLayout = new StackLayout
            {
                Padding = new Padding(6), Spacing = 6, Orientation = Orientation.Vertical, Items =
                {
                    textboxName, providerpicker, buttonTest, report
                },
            };

            Action refreshaction = () =>
            {
                // Unlike the FTP dialogs, no Source is set here; the connection holds only its
                // type, the selected provider and the trimmed name.
                Connection connection = new Connection
                {
                    Connectiontype = ConnectionType.cloud,
                    Cloudprovider = providerpicker.SelectedItem,
                    Name = textboxName.Text.Trim()
                };
                refresh_action(connection);
            };

            // The dialog's second argument here is a localized string from Wj.SJ0.Q903, not one of
            // the AppResources FTP hints that the FTP dialogs pass.
            dialog = new DialogEx(AppResources.ConnNewCloud, Wj.SJ0.Q903(188220), iLayout, AppResources.TextOK,
                refreshaction, true, true, false)
            {
                Size = new Size(350, 250)
            };
            dialog.DefaultButton.Enabled = false;
            dialog.OnlyCloseButton();
            await dialog.ShowModalAsync();
        }
    }
}
