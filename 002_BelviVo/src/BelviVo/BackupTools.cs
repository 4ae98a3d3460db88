/*
 * Backs up files in three ways. Two of them copy each selected file, under a name passed through
 * HelperX.AddNowToFilename, into a backup subfolder of either the home directory or the database
 * root. The third zips all matching database files plus matching home-directory files into one
 * timestamped archive. ofk compares the stored LastBackup date with a configured number of days
 * and may ask the user to run DfT. DfT shows a modal dialog whose Shown handler runs
 * CreateBackupAsync off the UI thread, which sets LastBackup only on success.
 */
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Directory = System.IO.Directory;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using FileStream = System.IO.FileStream;
using Path = System.IO.Path;

/// <summary>
/// Backup function
/// </summary>
namespace BelviVo
{
    internal class BackupTools
    {

        static bool Error { get; set; }

        /// <summary>
        /// Copies into the home-directory backup folder only those selected items whose mark is a
        /// FileItem with a non-empty Source; other marks are skipped silently.
        /// </summary>
        public static async Task BackupDbs(object selection)
        {
            Selection sel = (Selection)selection;
            string folder = null;
            try
            {
                QvxApp.MainWindow.ReportProgress(Wj.SJ0.Q903(179768) + sel.ToString(), LanraVia.eReportStatus.Message, 0);
                folder = Path.Combine(QvxApp.HomeDir, Wj.SJ0.Q903(131452));
                // The copy loop runs on a worker thread, and the success message after it is
                // reached only if no copy threw.
                await Task.Run(() =>
                {
                    Helper.CreateFolder(folder, "");
                    foreach (IMarkEx v in sel)
                    {
                        string file = (v.Mark as FileItem)?.Source;
                        if (!string.IsNullOrEmpty(file))
                        {
                            string target = Path.GetFileName(file);
                            target = HelperX.AddNowToFilename(target);
                            target = Path.Combine(folder, target);
                            QvxApp.FileOperations.CopyFile(file, target, false, true);
                        }
                    }
                });
                Helper.Message(Wj.SJ0.Q903(179768) + AppResources.TextSuccess + Wj.SJ0.Q903(6586) + sel.ToString() + Wj.SJ0.Q903(179786) + folder, MessageBoxType.Information);
            }
            catch (Exception ex)
            {
                // Failures are logged as error events instead of being rethrown, so the success
                // message is skipped.
                QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(179800), EventType.Error, ex.Message, true);
            }
            finally
            {
                // Runs on success and failure alike, so the progress display is always ended.
                QvxApp.MainWindow.ReportProgress("", LanraVia.eReportStatus.Finish, 0);
            }
        }

        /// <summary>
        /// Uses the same copy loop as BackupDbs, but targets the backup folder under DbRoot and
        /// shows no success message.
        /// </summary>
        public static async Task gfP(object a)
        {
            Selection selection = (Selection)a;
            try
            {
                QvxApp.MainWindow.ReportProgress(Wj.SJ0.Q903(179768) + selection.ToString(), LanraVia.eReportStatus.Message, 0);

                await Task.Run(async () =>
                {
                    string backupfolder = Path.Combine(QvxApp.DbRoot, Wj.SJ0.Q903(131452));
                    FolderEx f = new FolderEx(new FolderItem() { Source = backupfolder }, null);
                    Selection sel = new Selection(f);

                    // UpdateAfterNew is called once with false only when the folder had to be
                    // created, then again with true after every copied file.
                    if (!Directory.Exists(backupfolder))
                    {
                        Helper.CreateFolder(backupfolder, "");
                        await QvxApp.CommandManager.UpdateAfterNew(sel, false);
                    }

                    foreach (IMarkEx m in selection)
                    {
                        string s = (m.Mark as FileItem)?.Source;
                        if (!string.IsNullOrEmpty(s))
                        {
                            string target = Path.GetFileName(s);
                            target = HelperX.AddNowToFilename(target);
                            target = Path.Combine(backupfolder, target);
                            QvxApp.FileOperations.CopyFile(s, target, false, true);
                            await QvxApp.CommandManager.UpdateAfterNew(sel, true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(179800), EventType.Error, ex.Message, true);
            }
            finally
            {
                QvxApp.MainWindow.ReportProgress("", LanraVia.eReportStatus.Finish, 0);
            }
        }

        /// <summary>
        /// ok ends true only when the user cancels the prompt or the backup started from it fails.
        /// Every early return leaves it false. No prompt appears when warnings are off, when the
        /// day limit is below 1, or when ShutDownNoQuestions is set.
        /// </summary>
        public static void ofk(out bool ok)
        {
            ok = false;

            if (QvxApp.Settings.XPlorer.NoBackupWarning)
            {
                return;
            }
            if (QvxApp.Settings.XPlorer.BackupWarningDays < 1)
            {
                return;
            }
            if (QvxApp.ShutDownNoQuestions)
            {
                return;
            }

            DateTime last = QvxApp.Settings.XPlorer.LastBackup;
            // A year before 2000 counts as never backed up. The clock starts now instead of
            // warning, so the first prompt can come only after BackupWarningDays more days.
            if (QvxApp.Settings.XPlorer.LastBackup.Year < 2000)
            {
                // No database backup yet.
                QvxApp.Settings.XPlorer.LastBackup = DateTime.Now;
                return;
            }

            TimeSpan diff = DateTime.Now - last;
            // Example: with BackupWarningDays at 7 and the last backup 10 days ago, 10 > 7 and the
            // user is asked; at exactly 7.0 days there is no prompt.
            if (diff.TotalDays > QvxApp.Settings.XPlorer.BackupWarningDays)
            {
                string msg = QvLoc.Resources.Resources7.r6180;
                var res = Helper.MessageBoxShowYesNoCancel(String.Format(msg, last.ToShortDateString()), Wj.SJ0.Q903(131426), MessageBoxDefaultButton.Yes);
                if (res == DialogResult.Cancel)
                {
                    ok = true;
                    return;
                }
                // Any answer other than Yes or Cancel returns with ok false and no backup.
                if (res != DialogResult.Yes)
                {
                    return;
                }
                // DfT returns true on success, so ok becomes true only when the backup failed.
                ok = !DfT(true);
                return;
            }
            return;
        }

        /// <summary>
        /// Builds a dialog holding a progress control and a read-only results box, runs the archive
        /// backup once it is shown, and returns its success flag. With autoclose the dialog closes
        /// itself after the backup.
        /// </summary>
        public static bool DfT(bool autoclose)
        {
            BelviVo.UI.DialogEx dialog;
            ReportProgressControl progress;
            TableLayout me;
            TextBoxReadonly txtResults;
            string msg = Wj.SJ0.Q903(131452);

            me = new TableLayout();
            me.Padding = (Eto.Drawing.Padding) 6;
            me.Spacing = new Eto.Drawing.Size(5, 5);

            progress = new ReportProgressControl(false, false, false);
            me.Rows.Add(progress);

            txtResults = new TextBoxReadonly();
            me.Rows.Add(txtResults.AsTableRow());

            string title = Wj.SJ0.Q903(131468) + (autoclose ? Wj.SJ0.Q903(131510) : "");
            dialog = new BelviVo.UI.DialogEx(msg, title, me, Wj.SJ0.Q903(131540));
            dialog.AbortButton.Text = AppResources.CloseButton;
            dialog.OnlyCloseButton();

            // The Shown handler overwrites this with the backup outcome. ShowModal blocks until
            // the dialog closes, so the value returned is read after that.
            var ok = true;

            dialog.Owner = null;

            dialog.Shown += async (s, e) =>
            {
                // The close button is disabled while the archive is built and re-enabled once the
                // results are shown.
                dialog.AbortButton.Enabled = false;
                Tuple<string, bool> x = await BackupTools.CreateBackupAsync(new ReportProgressDelegate(progress.ReportProgress));
                txtResults.Text = x.Item1;
                dialog.AbortButton.Enabled = true;
                ok = x.Item2;
                if (autoclose)
                {
                    dialog.Close();
                }
            };

            dialog.ShowModal();

            return ok;
        }

        /// <summary>
        /// Returns the list of archive entries, or the exception text, paired with a success flag.
        /// The argument must be a ReportProgressDelegate, because the cast happens before the try.
        /// </summary>
        static private async Task<Tuple<string, bool>> CreateBackupAsync(object a)
        {
            var progress = (ReportProgressDelegate)a;
            string result = "";
            try
            {
                await Task.Run(() =>
                {
                    progress(Wj.SJ0.Q903(179598), LanraVia.eReportStatus.Message, 0);

                    // Database files are listed under DbRoot and the other files under HomeDir,
                    // each with its own pattern and flags.
                    List<FileProperties> dbFiles = QvxApp.FileOperations.GetFiles(QvxApp.DbRoot, Wj.SJ0.Q903(133094), false, true);
                    List<FileProperties> files = QvxApp.FileOperations.GetFiles(QvxApp.HomeDir, Wj.SJ0.Q903(179636), false, false);

                    string folder = Path.Combine(QvxApp.HomeDir, Wj.SJ0.Q903(131452));
                    Helper.CreateFolder(folder, "");

                    string file = "Backup-" + LanraVia.HelperX.NowToString() + Wj.SJ0.Q903(179676);
                    file = Path.Combine(folder, file);
                    int i = 0;
                    // CreateNew throws if an archive of that name already exists; the catch below
                    // reports that as a failure.
                    using (var fs = new FileStream(file, FileMode.CreateNew))
                    {
                        using (var zip = new ZipArchive(fs, ZipArchiveMode.Update))
                        {
                            // Databases
                            int imax = dbFiles.Count;
                            foreach (FileProperties dbFile in dbFiles)
                            {
                                // The percentage uses the count before incrementing: with 4
                                // databases it reports 0, 25, 50 and 75. An empty list never
                                // enters the loop, so an imax of zero is never divided by.
                                progress(("Zip: " + dbFile.Name), LanraVia.eReportStatus.Message, (i++ * 100) / imax);
                                ViewModel db1 = QvxApp.DatabaseFactory.AllDbs.FirstOrDefault(v => v.Path.EqualCaseInvariant(dbFile.LocalPathFile));
                                if (db1 != null)
                                {
                                    // Any open ViewModel whose path matches this file, ignoring
                                    // case, is closed before the file is read into the archive.
                                    db1.Close();
                                }
                                // Database entries go into a subfolder inside the archive, while
                                // the home-directory files below go to its root.
                                zip.CreateEntryFromFile(dbFile.LocalPathFile, Path.Combine(Wj.SJ0.Q903(175094), Path.GetFileName(dbFile.LocalPathFile)));
                            }

                            progress(Wj.SJ0.Q903(179706), LanraVia.eReportStatus.Message, 99);
                            foreach (FileProperties file2 in files)
                            {
                                zip.CreateEntryFromFile(file2.LocalPathFile, Path.GetFileName(file2.LocalPathFile));
                            }

                            // Output
                            foreach (ZipArchiveEntry entry in zip.Entries)
                            {
                                HelperX.AddLine(ref result, entry.FullName);
                            }
                            HelperX.AddLine(ref result, Wj.SJ0.Q903(179738) + file);
                        }
                    }
                    progress("", LanraVia.eReportStatus.Finish, 0);
                    // Reached only after the archive is written and disposed without error; ofk
                    // measures its warning interval from this value.
                    QvxApp.Settings.XPlorer.LastBackup = DateTime.Now;
                });
                return new Tuple<string, bool>(result, true);
            }
            catch (Exception ex)
            {
                // On failure the user gets a warning, the dialog shows the same text, and
                // LastBackup is left unchanged.
                result = HelperX.CreateExeptionMessage(ex, false, null);
                Helper.Message(result, MessageBoxType.Warning);
                return new Tuple<string, bool>(result, false);
            }
        }
    }
}
