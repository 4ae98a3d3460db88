/*
 * Shows a modal dialog that starts and stops a server on a user-chosen port and reacts to the
 * files that server reports as added or deleted. Files whose content matches the qvd subtype are
 * opened as databases on add, or deleted through the database factory on delete, with the caller's
 * callbacks run afterwards. Any other file only produces a progress message. All messages,
 * including the server's own, go to one progress control in the dialog. Checking the box with a
 * numeric port starts the server, unchecking stops it, and closing the dialog stops it again.
 */
using System;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer.Dialogs;

public class FtpImport
{
    public static async Task AllowImports(LanraVia.Db.Selection destselection, Action add_action,
        Action<LanraVia.Db.Selection> delete_action)
    {
        // Single message sink shared by the three local handlers and the checkbox handler.
        var report = new ReportProgressControl(false, false, false);
        var textboxPort = new LabelTextbox("Port", LanraVia.Localization.AppResources.FtpPort, 60, 160, false, true, "");

        void Message(string message)
        {
            report.ReportProgress(message, LanraVia.eReportStatus.InProcess, 0);
        }

        void FileAdded(string file)
        {
            if (LanraVia.Files.Filetypes.MatchContent(file, LanraVia.Files.Subtype.qvd))
            {
                QvxApp.DatabaseFactory.OpenDatabase(file, false, LanraVia.Db.EnumsConsts.eDatatypes.None, true);
                // Runs only after OpenDatabase, so the caller's add_action sees the newly opened
                // database.
                add_action();
                report.ReportProgress(
                    LanraVia.Localization.AppResources.LiveDataImportSchemaExtrapolation + LanraVia.Localization.AppResources.File +
                    ": " + file, LanraVia.eReportStatus.InProcess, 0);
            }
            else
            {
                report.ReportProgress(
                    "undefined match for " + LanraVia.Localization.AppResources.File + ": " + System.Environment.NewLine + file,
                    LanraVia.eReportStatus.InProcess, 0);
            }
        }

        void FileDeleted(string file)
        {
            LanraVia.Db.Selection dest;

            if (LanraVia.Files.Filetypes.MatchContent(file, LanraVia.Files.Subtype.qvd))
            {
                // The path is wrapped into a selection once, so DeleteDbs and delete_action
                // receive the same object.
                dest = LanraVia.Db.FileEx.Create(file, QvxApp.DatabaseFactory);
            }
            else
            {
                report.ReportProgress(
                    "undefined match for " + LanraVia.Localization.AppResources.File + ": " + System.Environment.NewLine + file,
                    LanraVia.eReportStatus.InProcess, 0);
                // Unmatched files skip DeleteDbs and delete_action entirely.
                return;
            }

            QvxApp.DatabaseFactory.DeleteDbs(dest);
            delete_action(dest);
            report.ReportProgress(
                LanraVia.Localization.AppResources.Deleting + LanraVia.Localization.AppResources.File + ": " + System.Environment.NewLine +
                file, LanraVia.eReportStatus.InProcess,
                0);
        }

        // Handlers are attached before any Start call, so events from the first run onward reach
        // them.
        var _ftpServer = new Wj.vw2();
        _ftpServer.OnMessage += Message;
        _ftpServer.OnFileAdded += FileAdded;
        _ftpServer.OnFileDeleted += FileDeleted;

        var checkbutton = new Eto.Forms.CheckBox { Text = LanraVia.Localization.AppResources.FtpActivateServer };

        checkbutton.CheckedChanged += (s, e) =>
        {
            var isChecked = checkbutton.Checked;
            if (isChecked.Value)
            {
                // For example, "2121" parses and starts the server, while "abc" fails and unchecks
                // the box.
                if (int.TryParse(textboxPort.Text, out var port))
                {
                    // The server source comes from the first marked item of the destination
                    // selection.
                    var server = ((LanraVia.Db.IMark)destselection.MarkFirstItem).Source;
                    _ftpServer.Start(port, server);
                    // The port box is locked while the server runs, so the shown port matches the
                    // running one.
                    textboxPort.Enabled = false;
                }
                else
                {
                    report.ReportProgress("Invalid port", LanraVia.eReportStatus.InProcess, 0);
                    textboxPort.Enabled = true;
                    // Unchecking can raise CheckedChanged again, which takes the else branch and
                    // calls Stop.
                    checkbutton.Checked = false;
                }
            }
            else
            {
                _ftpServer.Stop();
                textboxPort.Enabled = true;
            }
        };

        var content = new Eto.Forms.StackLayout
        {
            Padding = 6,
            Spacing = 6,
            Orientation = Eto.Forms.Orientation.Vertical,
            Items =
            {
                new LabelTextbox("FTP Server", HelperSystem.xf3(), 60, 160, false, false, ""),
                textboxPort,
                checkbutton,
                report
            },
        };

        var dialog = new DialogEx(LanraVia.Localization.AppResources.DataFtpImport,
            LanraVia.Localization.AppResources.DataFtpImportDescription, content, LanraVia.Localization.AppResources.ButtonClose);
        dialog.OnlyCloseButton();
        // Stopping on close keeps the server from outliving the dialog, and Stop runs even if the
        // server never started.
        dialog.Closing += (s, e) =>
        {
            if (_ftpServer != null)
                _ftpServer.Stop();
        };

        await dialog.ShowModalAsync();
    }
}
