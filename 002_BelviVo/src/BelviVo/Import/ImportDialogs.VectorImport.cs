/*
 * Imports vector files into the current folder through a modal progress dialog and returns the new
 * mark files as a Selection. Both public entry points end in the dialog overload: one lets the
 * user pick files filtered by the destination's datatype, the other takes a given list. The dialog
 * overload runs the per-file import from the dialog's Shown event and returns once the dialog
 * closes. Each file is classified by CheckNextFile, copied to its destination path and imported;
 * its generated data is then moved out of an import subfolder, and the resulting geojson file is
 * added to the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Helper = BelviVo.Helper;
using FilesManager = LanraVia.Files.FilesManager;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        /// <summary>
        /// Passes an empty datatype list for a null destination, otherwise a list holding only the
        /// destination's category datatype. Any exception escaping the import is shown as an error
        /// message instead of reaching the caller.
        /// </summary>
        public static async Task ImportVectorFiles(string[] files, Selection destination = null)
        {
            try
            {
                var newmarks = await ImportVectorFiles(files, destination == null ? new List<EnumsConsts.eDatatypes>() : new List<EnumsConsts.eDatatypes> { destination.CategorieDatatype }, null);
                // The follow-up steps run only when at least one mark file was produced, so a
                // batch that skipped or failed every file shows nothing more.
                if (newmarks.Count > 0)
                {
                    // The new marks get a view model and category from the destination before the
                    // detail dialog presents them; that dialog's selection callback does nothing.
                    DefaultTables.AssignViewmodelAndCat(newmarks, destination);
                    QvxApp.XplorerManager.InfoDialogs.CreateDetail(newmarks,
                        selection => { },
                        string.Format(AppResources.ImportSaveHint, newmarks, destination), null, null, null, null);
                }
            }
            catch (Exception e)
            {
                Helper.ShowErrorMessage(e, false, null);
            }
        }

        /// <summary>
        /// The import runs while the dialog is open, so newmarks is filled before ShowModalAsync
        /// completes. The returned selection holds whatever was collected up to the close.
        /// </summary>
        public static async Task<Selection> ImportVectorFiles(string[] files, List<EnumsConsts.eDatatypes> datatypes, Selection createdbindestfolder)
        {
            var progress = new ReportProgressControl(false, true, false);
            var labelresult = new TextBoxReadonly();
            var layout = StandardLayouts.VerticalMargin(new object[] { progress, labelresult });
            var title = string.Concat("", AppResources.TextFiles);
            var dialog = new DialogEx("Import", title, layout, "");
            dialog.OnlyCloseButton();
            var newmarks = new Selection();
            // The async lambda is stored as an Action, so the Shown handler does not await it; its
            // errors are handled by the outer catch here rather than reaching ShowModalAsync.
            Action importaction = async () =>
            {
                try
                {
                    #region  import
                    if (files == null || files.Length == 0)
                        try
                        {
                            // No wizard is part of the dialog: with no files nothing is
                            // imported and the dialog closes.
                            dialog.OnUiThread(new Action(() => dialog.Close()));
                        }
                        catch (Exception e)
                        {
                            Qlikscripte.HandleError(e);
                        }

                    if (files != null && files.Length != 0)
                    {
                        foreach (var file in files)
                        {
                            // A null info means CheckNextFile already reported an error, so this
                            // file is skipped and the loop moves on.
                            var info = await CheckNextFile(file);
                            if (info == null)
                                continue;
                            try
                            {
                                // Only the four listed types continue to the copy step. They share
                                // one code path and differ only in which geojson file is picked at
                                // the end.
                                switch (info.FileType)
                                {
                                    case EnumsConsts.eDatatypes.Null:
                                        break;

                                    case EnumsConsts.eDatatypes.Points:
                                        break;

                                    case EnumsConsts.eDatatypes.Line:
                                        break;

                                    case EnumsConsts.eDatatypes.Polygons:
                                        break;

                                    default:
                                        dialog.OnUiThread(new Action(() => 
                                            dialog.Close()));
                                        // An unlisted file type leaves the whole import action,
                                        // not just this file, so later files in the list are not
                                        // processed; the dialog closes with the marks collected so
                                        // far.
                                        return;
                                }

                                // The source file is copied to the destination name plus its own
                                // extension, overwriting any existing file; for example,
                                // destination C:\x\roads and file a.shp give C:\x\roads.shp.
                                File.Copy(file,
                                    Path.Combine(info.DestinationFile + Path.GetExtension(file)), true);

                                await FilesManager.Instance.ImportVMarksFromQlxInCurrentDirectory(Vars.CurrentFolderPath);
                                await QvxApp.CommandManager.UpdateAfterNew(FolderEx.Create(info.DestinationFile, QvxApp.DatabaseFactory), true);

                                // Each file under Data\__Imported\Vektoren is moved up into Data
                                // by a copy with overwrite followed by a delete, so a later import
                                // replaces earlier files of the same name. If the subfolder is
                                // missing, GetFiles throws into the general catch and this file
                                // adds no result.
                                var datapath = info.DestinationFile+"Data\\";
                                var flist = Directory.GetFiles(datapath + "__Imported\\Vektoren\\");
                                foreach (var item in flist)
                                {
                                    File.Copy(item,datapath + Path.GetFileName(item), true);
                                    File.Delete(item);

                                }
                                // Points map to markers.geojson, Polygons to regions.geojson, and
                                // the other listed types, Null and Line, to network.geojson.
                                newmarks.AddRange(FileEx.Create(info.DestinationFile + (info.FileType == EnumsConsts.eDatatypes.Points ? "//markers.geojson" :
                                    info.FileType == EnumsConsts.eDatatypes.Polygons ? "//regions.geojson" : "//network.geojson"), QvxApp.DatabaseFactory));
                            }
                            catch (QvxAccessViolationException e)
                            {
                                // An access violation is wrapped with an invalid-file message and
                                // shown to the user. Either catch ends only this file, and the
                                // loop goes on with the next.
                                Helper.ShowErrorMessage(new QvxAccessViolationException(AppResources.InvalidFileOrNothingSelected, e),
                                    false);
                            }
                            catch (Exception e)
                            {
                                Qlikscripte.HandleError(e);
                            }
                        }
                        // The dialog is closed on the UI thread, because the action resumes after
                        // awaits; the collected marks are handed back.
                        dialog.OnUiThread(new Action(() => dialog.Close()));
                    }
                    #endregion

                }
                catch (Exception e)
                {
                    Qlikscripte.HandleError(e);
                }
            };
            // Starting the import from Shown means the dialog is already displayed when the action
            // closes it; ShowModalAsync completes at that close.
            dialog.Shown += (a, b) => importaction();
            await dialog.ShowModalAsync();
            return newmarks;
        }

        public static async Task SelectAndImportVectorFiles(Selection destination)
        {
            // The file filter comes from the destination's category datatype. A null result stops
            // here, so nothing is imported.
            var files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogChoices.FromEnsDataType(destination.CategorieDatatype),
                AppResources.ImportSelectFile, "", QvxApp.MainWindow);
            if (files == null)
                return;
            await ImportVectorFiles(files.ToArray(), destination);
        }

        public static async Task UpdateAfterImport(Selection destination)
        {
            // With a null destination there is nothing to refresh, so no refresh is started.
            if (destination == null)
                return;
            await InvokeRefreshAsync(destination, RefreshAction);
        }

        public static async Task<FileNamePathMarkInfo> CheckNextFile(string f)
        {
            try
            {
                // The lower-cased extension decides the last argument, which is true only for
                // .shp, .geojson, .kml and .json.
                var ext = Path.GetExtension(f).ToLower();
                // The dot-separated parts of the file name are passed in reverse order, extension
                // first; for roads.v2.shp that is shp, v2, roads.
                var info =
                    await Geojson.CreateTable(f, Path.GetFileName(f).Replace("\\", "/").Split('.').Reverse().ToArray(),
                        null, 0, ext == ".shp" || ext == ".geojson" || ext == ".kml" || ext == ".json");
                return info;
            }
            catch (Exception e)
            {
                // Any failure while building the info is reported here and turned into null, which
                // the import loop treats as a file to skip.
                Qlikscripte.HandleError(e);
                return null;
            }
        }
    }
}
