using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using BelviVo.Database;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using System.Xml.Linq;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        /// <summary>
        /// Fire-and-forget refresh; exceptions thrown inside this async delegate do not reach the
        /// caller's catch.
        /// </summary>
        static Action<Selection> RefreshAction { get; } = async delegate (Selection s)
                {
                    await QvxApp.CommandManager.UpdateAfterNew(s, true);
                };

        /// <summary>
        /// Uses the current selection when it is a single folder. Otherwise a new folder under the
        /// root connection's source is created as the destination.
        /// </summary>
        static Selection DefaultDest {
            get {
                if (QvxApp.CommandManager.Selection.IsSingleFolder) return QvxApp.CommandManager.Selection;
                else {
                    var folder = new FolderItem();
                    folder.Source = ConnectionManager.RootConnection.Source;
                    return new Selection(LanraVia.Db.DbHelper.NewMarkEx(folder, null, QvxApp.DatabaseFactory, null));
                }

            }
        }

        public static async Task gpx(object Param) {
            try {
                Selection destination = (Selection)Param;
                string[] files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportGpsData, LanraVia.Localization.AppResources.ImportSelectFile, "", QvxApp.MainWindow)?.ToArray();
                // A cancelled or empty selection ends the command quietly.
                if (files == null || files.Length == 0)
                    return;
                await ImportToQdb(files, destination, RefreshAction);
            } catch(Exception e) {
                Exceptions.LogException(e);
            }
        }

        public static async Task imgfile() {
            try {
                Selection destination = DefaultDest;
                string[] files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportPhotos, LanraVia.Localization.AppResources.ImportSelectFile, "", QvxApp.MainWindow)?.ToArray();
                if (files == null || files.Length == 0)
                    return;
                // Only the file picker passes true here; the folder picker uses the method's
                // default.
                await AddExternalMedia(files, destination, true);
                await QvxApp.CommandManager.UpdateAfterNew(destination, true);
            } catch (Exception e) {
                Exceptions.LogException(e);
            }
        }

        public static async Task imgfolder() {
            try {
                Selection destination = DefaultDest;
                string[] files = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportPhotos, LanraVia.Localization.AppResources.PhotoImportSelectFolder, null, QvxApp.MainWindow) is string folder ? Directory.GetFiles(folder) : null;
                if (files == null || files.Length == 0)
                    return;
                await AddExternalMedia(files, destination);
                await QvxApp.CommandManager.UpdateAfterNew(destination, true);
            } catch (Exception e) {
                Exceptions.LogException(e);
            }
        }

        public static async Task SetDownLoads(object Param) {

            var device = (Selection)Param;
            // The device selection itself is the destination for its downloads.
            var destination = device;
            try {
                await ImportSelectedFile(destination, RefreshAction);
            } catch (Exception e) {
                Exceptions.LogException(e);
            }
        }

        public static async Task<Selection> ImportFiles(string[] files, List<LanraVia.Db.EnumsConsts.eDatatypes> datatypes, Selection createdbindestfolder = null) {
            // The files go into the given destination, or into the default one; no dialog asks
            // for another.
            var destination = createdbindestfolder ?? DefaultDest;

            await Task.Run(async () => {
                // The busy report is paired with the closing one in the finally block, so the
                // busy state is cleared even when an import throws.
                QvxApp.MainWindow.ReportProgress(LanraVia.Localization.AppResources.MessageImport, eReportStatus.Busy);
                try {
                    var appRoot = ConnectionManager.RootConnection.Source;
                    var destfolder = destination.IsSingleFolder ? destination.MarkFirstItem.Source : null;
                    // Special case: a single region file that already lives under the application
                    // root. Files sitting in the destination folder itself are filtered out so a
                    // region is not imported onto itself; if every file was filtered out, nothing
                    // is imported but the refresh still runs.
                    if (files.Length == 1 && datatypes.Count == 1 && datatypes[0] == EnumsConsts.eDatatypes.Region && files[0].StartsWithCaseInvariant(appRoot)) {
                        files = files.Where(f => !f.FileDir().EqualsCaseInvariant(destfolder)).ToArray();
                    }

                    var importer = new ImportManager(QvxApp.MainWindow.ReportProgress);
                    foreach (var file in files) {
                        var props = new FileProperties(file);
                        // A file is imported once for each datatype: into a new database in a
                        // destination folder, otherwise into the destination's database and table.
                        // A folder's files are copied as they are into a folder of its name there.
                        if (!props.IsFromDir) {
                            foreach (var datatype in datatypes) {
                                try {
                                    if (!await importer.Import(file, datatype))
                                        continue;
                                    if (destfolder != null) {
                                        importer.CreateDatabase(file, destination);
                                    } else {
                                        var marks = new Selection(importer.ImportedMarks);
                                        DefaultTables.AssignViewmodelAndCat(marks, destination);
                                        await marks.Save(true);
                                    }
                                } catch (Exception e) {
                                    Exceptions.LogException(e);
                                }
                            }
                        }
                        else if (destfolder != null)
                            foreach (var f in Directory.GetFiles(file))
                                FileAssist.Copy(f, Path.Combine(destfolder, props.Name));
                    }

                } finally {
                    QvxApp.MainWindow.ReportProgress("", eReportStatus.Closed);
                }
            });
            // The refresh is not awaited, so this method returns before the view has finished
            // updating.
            RefreshAction(destination);
            return destination;
        }
    }
}
