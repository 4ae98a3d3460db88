/*
 * Builds and shows a non-modal dialog that imports photo files either into an existing photo table
 * or into a new database created under a chosen path. The local lambdas share captured state: the
 * file list, start folder, progress control and buttons. Choosing a folder runs the search, which
 * fills the list one photo file type at a time and then calls the finishing step that enables
 * Import. Choosing files fills the list directly and calls that same finishing step. Import then
 * walks the list, saving into the table or creating the database, and refreshes views as it goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Import;
using static BelviVo.Logging;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

namespace QvxPhotos
{
    public class ImportPhotos
    {
        public static void ShowDialog(Selection destination0)
        {
            FormEx dialog = null;
            string startfolder;
            var progress = new ReportProgressControl(false, false);
            Panel progresspanel = null;
            var _files = new List<string>();
            var txtResults = new TextBoxReadonly();
            var btnImport = new Button();
            var btnSelectFolder = new Button();
            var btnSelectFiles = new Button();
            int width = 120;
            LabelTextbox dbnamecontrol = null;
            // A selected photo item is replaced by its parent, so imports land in the container
            // that holds it.
            var destination = destination0.IsPhotos ? destination0.Parent : destination0;
            // Decides the import mode: true only for a single category whose datatype is Photos;
            // otherwise each file goes through CreateDatabase.
            var destisphototable = destination.IsSingleCategorie && destination.CategorieDatatype == eDatatypes.Photos;
            startfolder = (string)QvxApp.Settings.PhotoSettings.ImportFolder;
            string title = "";
            // A new database is placed beside the first marked item's source when the selection is
            // a single folder, otherwise under the root connection's source.
            var dbpath = destination.IsSingleFolder ? destination.MarkFirstItem.Source : BelviVo.Database.ConnectionManager.RootConnection.Source;

            // These lambdas are async and assigned to Action, so callers start them without
            // awaiting; each one toggles the buttons itself to block overlapping runs. This one
            // enables Import only when at least one file was found, and proposes a database name
            // from the start folder's name.
            var searchdoneaction = new Action(async () =>
            {
                progress.ReportProgress(string.Format(AppResources.PhotoImport2, _files.Count), eReportStatus.Waiting);
                progress.ReportProgress("", eReportStatus.Waiting);
                txtResults.Text = progress.Summary;
                btnImport.Enabled = _files.Count > 0;
                btnSelectFolder.Enabled = true;
                btnSelectFiles.Enabled = true;
                dbnamecontrol.Text = HelperX.NameFromFilename(startfolder);
            });
            // Clears the previous summary and list, then searches once per photo file type with
            // the pattern "*" plus its extension.
            var searchaction = new Action(async () =>
            {
                progress.ReportProgress("", eReportStatus.Running);
                progress.Summary = "";
                txtResults.Text = progress.Summary;
                btnImport.Enabled = false;
                btnSelectFolder.Enabled = false;
                btnSelectFiles.Enabled = false;
                _files= new List<string>();
                foreach (var ft in Filetypes.GetFiletypes(Subtype.Photo))
                {
                    var filter = "*" + ft.Extension;
                    // Each search runs off the UI thread but is awaited before the next type
                    // starts, so only one task adds to _files at a time. A failure is reported for
                    // that type, and the remaining types are still searched.
                    await Task.Run(() =>
                    {
                        try
                        {
                            Thread.Sleep(50);
                            var found = QvxApp.FileOperations.GetFiles(startfolder, filter, false, true)
                                .Select(p => p.LocalPathFile).ToList();
                            if (found != null && found.Count > 0)
                            {
                                _files.AddRange(found);
                                progress.ReportProgress(ft.Name + AppResources.PhotoImport1 + found.Count, eReportStatus.Running);
                            }
                        }
                        catch (Exception ex)
                        {
                            progress.ReportProgress(ex.Message, eReportStatus.Failed);
                        }
                    });
                }
                searchdoneaction();
            });
            var importaction = new Action(async () =>
            {
                // Does nothing when there is nothing to import; the buttons stay as they are.
                if (_files.Count == 0) return;
                btnImport.Enabled=false; 
                btnSelectFolder.Enabled = false;
                btnSelectFiles.Enabled=false;
                PermanentLogger.Log(PermanentLogger.Category.Usage, "", 0, "");
                txtResults.Text = string.Format(AppResources.Importing, DbHelper.CountRecords(eDatatypes.Photos, _files.Count));
                // Replaces the captured progress control with a new one and puts it in the panel,
                // so every later ReportProgress call, including the error path, goes to this
                // instance.
                progress = new ReportProgressControl(true, true);
                progress.ReportProgress("", eReportStatus.Waiting);
                progresspanel.Content = progress;
                var actionStartTime = DateTime.Now;
                var i = 0;
                IMarkEx newdb = null;
                var importHandler=new ImportManager(null);
                try
                {
                    var done = 0;
                    foreach (var fileToDo in _files)
                    {
                        // Produces the display path relative to the start folder, e.g. start
                        // "C:\Pics" and file "C:\Pics\Trip\a.jpg" become "Trip\a.jpg" after the
                        // slashes are trimmed.
                        var relativeFolderpath = fileToDo.ReplaceCaseInvariant(startfolder, "", StringComparison.OrdinalIgnoreCase).Trim(new[] { '\\', '/' });
                        // The percentage is taken before the counter is increased, so with 4 files
                        // the reports read 0, 25, 50 and 75.
                        var percent = (int)(done / (float)_files.Count * 100);
                        done++;
                        // A false result from ReportProgress ends the loop early; the finishing
                        // steps below still run.
                        if (!progress.ReportProgress(done + " " + relativeFolderpath, eReportStatus.Running, percent)) break;
                        if (destisphototable)
                        {
                            // Each file is imported on its own, and its marks get the
                            // destination's view model and category before they are saved.
                            await importHandler.Import(fileToDo, eDatatypes.Photos, null, null, false);
                            var datasource = new Selection(importHandler.ImportedMarks);
                            DefaultTables.AssignViewmodelAndCat(datasource, destination);
                            await datasource.Save(true);
                        }
                        else
                        {
                            // The table name comes from the file's directory with the start folder
                            // removed, and the database file from dbpath plus the name typed in
                            // the textbox. newdb keeps only the last database returned.
                            var table = HelperX.NameFromFilename(Path.GetDirectoryName(fileToDo).Replace(startfolder, ""));
                            var dbfile = Path.Combine(dbpath, dbnamecontrol.Text);
                            await importHandler.Import(fileToDo, eDatatypes.Photos, null, null, false);
                            newdb = importHandler.CreateDatabase(dbfile, QvxApp.ConnectionManager.RootAsSelection, table);
                        }

                        i++;
                        // Refreshes the destination after the 2nd file and after every 5th (5, 10,
                        // 15, …), so the view updates during long imports.
                        if (i == 2 || i % 5 == 0) await QvxApp.CommandManager.UpdateAfterNew(destination, true);
                    }
                }
                catch (Exception ex)
                {
                    progress.ReportProgress(ex.Message, eReportStatus.Failed);
                }

                // Table mode gets one last refresh. New-database mode reloads the connections and
                // then shows the created database, but only if one was returned.
                if (destisphototable)
                {
                    await QvxApp.CommandManager.UpdateAfterNew(destination, true);
                }
                else if (newdb != null)
                {
                    await QvxApp.ConnectionManager.InitConnections();
                    await QvxApp.XplorerManager.ShowMark(newdb);
                }
                var duration = Units.ToStringDuration(DateTime.Now - actionStartTime);
                progress.ReportProgress("", eReportStatus.Waiting);
                txtResults.Text = $"{AppResources.TextDone}, {duration} done !" + progress.Summary;
                btnImport.Enabled=true;
                btnSelectFolder.Enabled=true;
                btnSelectFiles.Enabled=true;
            });
            {
                var fileorfolder = destisphototable ? AppResources.PhotoImportTable : AppResources.PhotoImportNewDb;
                var dbname = string.Format(fileorfolder, destisphototable ? destination.ToString() : dbpath);
                // The database-name box is shown only in new-database mode, where the import reads
                // its text as the file name.
                dbnamecontrol = new LabelTextbox("", "", width) { Visible = !destisphototable };

                btnSelectFolder.Text = AppResources.ChooseFolder + ("[CTRL+F]");

                btnSelectFiles.Text = AppResources.ImportSelectFile + ("[CTRL+I]");

                var commands = StandardLayouts.CenterVertical(btnSelectFolder, btnSelectFiles, null);
                var source = new Label { Text = AppResources.PhotoImport1 };
                var sourcelayout = StandardLayouts.VerticalMargin(source, commands);

                btnImport.Text = AppResources.StartImport;
                btnImport.Enabled = false;
                progresspanel = new Panel { Content = progress };

                StackLayout layout = null;
                // The layout is built only when this version check passes.
                if (QvxApp.ActualVersion.y1hd(Wj.Qjd.ImportOther))
                {
                    var groupfileOptions = new StackLayoutItem(dbnamecontrol, true);
                    layout = StandardLayouts.VerticalMargin(sourcelayout, ((PhotoSettings)QvxApp.Settings.PhotoSettings).GetGui(width), StandardLayouts.CenterVertical(groupfileOptions), StandardLayouts.CenterVertical(btnImport), progresspanel, new StackLayoutItem(txtResults, HorizontalAlignment.Stretch, true), HorizontalAlignment.Stretch);
                }

                btnSelectFolder.Click += async (s1, b1) =>
                {
                    // A null result means no folder was chosen; otherwise the folder is stored in
                    // the settings and a new search starts.
                    var _startfolder = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportPhotos, AppResources.PhotoImportSelectFolder, null, dialog);
                    if (_startfolder != null)
                    {
                        QvxApp.Settings.PhotoSettings.ImportFolder= startfolder = _startfolder;
                        searchaction();
                    }
                };

                btnSelectFiles.Click += async (s1, b1) =>
                {
                    progress.Summary = "";
                    // The chosen files replace the list directly, with no search. The start folder
                    // becomes the first file's directory, so relative paths and table names are
                    // computed against it.
                    _files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportPhotos, AppResources.PhotoImportSelectPhotos, startfolder, dialog);
                    if (_files.Count > 0)
                    {
                        startfolder = Path.GetDirectoryName(_files[0]);
                        QvxApp.Settings.PhotoSettings.ImportFolder = startfolder;
                    }
                    searchdoneaction();
                };

                btnImport.Click += (s, e) =>
                {
                    importaction();
                };

                PermanentLogger.Log(PermanentLogger.Category.Usage, title, 0, "");
                // Show is non-modal, and the captured dialog variable is assigned here so later
                // folder and file dialogs can use it as their owner.
                dialog = new FormEx(title, dbname, layout, "", null, true, true); dialog.Minimizable = true; dialog.ShowInTaskbar = true; dialog.Size = new Size(500, 550);
                dialog.Show();
            }
        }


    }
}
