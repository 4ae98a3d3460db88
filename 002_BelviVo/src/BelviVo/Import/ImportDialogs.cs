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
                string[] files = await BelviVo.Dialogs.SelectFilesImport();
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
                string[] files = await BelviVo.Dialogs.SelectPictureSaveFiles();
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
                string[] files = await BelviVo.Dialogs.SelectPictureSaveFolder();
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
            // Asks the user for destination folders before any work starts, offering the folder
            // from PublishFolder(createdbindestfolder)[0] and listing each source file by name.
            var destination = await GetDestinationFolders(PublishFolder(createdbindestfolder)[0], files.Select(f => new XElement("src", new XAttribute("name", f.XmlFromFullName()))), datatypes);

            await Task.Run(async () => {
                // Busy is paired with NotBusy in the finally block, so the busy state is cleared
                // even when a copy or retrieve throws.
                QvxApp.BusyManager.Busy();
                try {
                    var appRoot = ConnectionManager.RootConnection.Source;
                    // Special case: a single region file that already lives under the application
                    // root. Files sitting in the publish folder itself are filtered out so a
                    // region is not imported onto itself.
                    if (files.Length == 1 && datatypes.Count == 1 && datatypes[0] == EnumsConsts.eDatatypes.Region && files[0].StartsWithCaseInvariant(appRoot)) {
                        var source = PublishFolder(createdbindestfolder).Source;
                        if (source.StartsWithCaseInvariant(appRoot)) {
                            var dfsource = PublishFolder(createdbindestfolder).Source;
                            var appdir = source.MakeAsDir().FromLastChar();
                            if (dfsource.StartsWithCaseInvariant(appdir))
                            {
                                var filteredfiles = new List<string>();
                                var d = PublishFolder(createdbindestfolder).DirectoryName();
                                foreach (var file in files) {
                                    var sourcef = new FileInfo(file);
                                    if (!(sourcef.FileName().StartsWithCaseInvariant(dfsource) && sourcef.DirectoryName.EqualsCaseInvariant(d))) {
                                        filteredfiles.Add(file);
                                    }
                                }
                                // Replaces the caller's list for the loop below; if every file was
                                // filtered out, nothing is imported but the refresh still runs.
                                files = filteredfiles.ToArray();
                            }
                        }
                    }

                    foreach (var file in files) {
                        var props = new FileProperties(file);
                        // Files that come from a directory are copied as they are. Other files are
                        // opened read-only as a database, and their content is imported.
                        if (!props.IsFromDir) {
                            var db = QvxApp.DatabaseFactory.Retrieve(file.FileDir(), props, BelviVo.Database.DatabaseFactory.Mode.ReadOnly);
                            try {
                                var fsi = db.GetGroupFolder<FSIso>(file);
                                fsi.Import(PublishFolder(destination).Source);
                                var dbconnectors = db.Folders<DbConnector>(false);
                                foreach(var dbc in dbconnectors) {
                                    ConnectionManager.RootConnection.Database<DbConnectionSqlite>().ImportData(dbc);
                                }
                            } catch (Exception e) {
                                Exceptions.LogException(e);
                            } finally {
                                // Runs whether or not the import succeeds, so no database stays
                                // open.
                                db.Close();
                            }
                        }
                        else
                            FileAssist.Copy(file, PublishFolder(destination).Source);
                    }

                } finally {
                    QvxApp.BusyManager.NotBusy();
                }
            });
            // The refresh is not awaited, so this method returns before the view has finished
            // updating.
            RefreshAction(destination);
            return destination;
        }
    }
}
