/*
 * Imports one file into the application and records what was brought in. ImportAsync tests the
 * file against a fixed series of detectors: routing database, simple render theme, map setup zip,
 * then package or zip. If none matches, it imports the file on its own. The map setup and package
 * paths hand each extracted file to the same per-file importer. That importer keeps the caller's
 * progress callback, basic-mark flag, default table name and a link back to the owning importer,
 * and it fills the Imported selection as it goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using BelviVo.UI;
using LanraVia.Packages;
using LanraVia.Import;
using Eto.Forms;
using static LanraVia.Packages.QvFiles;
using LanraVia.Localization;
using System.Data;
using Eto.Drawing;
using LanraVia.Files;
using BelviVo.Packages;
using System.Security.Cryptography;
using System.Runtime.InteropServices.ComTypes;
using BelviVo.UI.Xplorer;
using BelviVo.Import;
using SylaNor.Maps.Source;
using BelviVo.Renderthemes;

namespace BelviVo.Packages
{
    public class PackageImporter
    {
        /// <summary>
        /// Starts as an empty selection so map imports can Add to it directly; a basic mark import
        /// replaces it through the setter.
        /// </summary>
        LanraVia.Db.Selection imported = new LanraVia.Db.Selection();
        public LanraVia.Db.Selection Imported
        {
            get { return imported; }
            set { imported = value; }
        }

        /// <summary>
        /// Returns the result of whichever path handles the file, or false when the user cancels
        /// the package info prompt or an exception is caught. maptablename is used only by the
        /// per-file importer as its default target table.
        /// </summary>
        public async Task<bool> ImportAsync(string packagefile, ReportProgressDelegate reportprogress, LanraVia.Packages.QvFiles.File qvfile, string maptablename = null, bool savebasicmarks = true)
        {
            // The options are gathered on the worker so that its ImportFileAsync can be passed
            // around as a Func<string, string, Task<bool>>. Package handlers then call it once per
            // extracted file, with an optional table name override.
            var worker = new FileImporter();
            worker.reportprogress = reportprogress;
            worker.savebasicmarks = savebasicmarks;
            worker.owner = this;
            worker.maptablename = maptablename;

            // This stays false and is what the cancel path and the post-exception path return.
            bool res_success = false;
            // Declared outside the try so the finally block can dispose it; it stays null unless
            // the package branch is reached.
            LanraVia.Packages.PackageManager packagemanager = null;
            Func<string, string, Task<bool>> default_file_importer = worker.ImportFileAsync;

            try
            {
                try
                {
                    if (reportprogress != null)
                    {
                        // Paths inside QvxApp.TempDir are shown by file name only, while any other
                        // path is shown in full.
                        string shownfile = packagefile.StartsWithCaseInvariant(QvxApp.TempDir) ? System.IO.Path.GetFileName(packagefile) : packagefile;
                        reportprogress(string.Concat(Wj.SJ0.Q903(180498), shownfile), LanraVia.eReportStatus.CompleteSuccess, 0);
                    }

                    // The checks run in this order and the first match returns, so a file that
                    // several detectors accept is handled by the earliest one.
                    if (LanraVia.Navi.RouterDbFactory.IsRouterDb(packagefile))
                    {
                        Task<bool> imp = LanraVia.Navi.RouterDbFactory.Import(packagefile, reportprogress);
                        await imp;
                        return imp.GetAwaiter().GetResult();
                    }

                    // The awaited call acts as the test; only when it yields true is the file
                    // loaded as a render theme.
                    if (await BelviVo.Renderthemes.RenderThemeFactory.ImportSimpleRt(packagefile))
                    {
                        Task<bool> imp = BelviVo.Renderthemes.RenderThemeFactory.LoadFile(packagefile, reportprogress);
                        await imp;
                        return imp.GetAwaiter().GetResult();
                    }

                    // When the zip carries map setup info, the import runs over QvxApp.PackageRoot
                    // rather than over the file itself, and each file goes through the worker.
                    if (await QvMapSetup.ExtractPackageInfoFromZipfile(packagefile))
                    {
                        Task<bool> imp = QvMapSetup.Import(QvxApp.PackageRoot, default_file_importer, reportprogress);
                        await imp;
                        return imp.GetAwaiter().GetResult();
                    }

                    if (LanraVia.Db.DbHelper.IsPackageFile(packagefile) || LanraVia.Db.DbHelper.IsZipfile(packagefile))
                    {
                        packagemanager = new PackageManager(new AllMyData(QvxApp.DatabaseFactory, QvxApp.FileOperations, QvxApp.HomeDir), reportprogress);
                        await packagemanager.OpenPackage(packagefile);

                        // A non-empty info text from the package is shown first, and cancelling
                        // returns false before anything is unpacked.
                        if (!string.IsNullOrEmpty(packagemanager.Info.Info))
                            if (!Helper.MessageBoxShowOkCancel(packagemanager.Info.Info, null, Eto.Forms.MessageBoxDefaultButton.Yes))
                                return res_success;

                        // UnpackFiles yields a count and a message; the message is reported, and
                        // success needs a count above zero, so (0, message) returns false.
                        Tuple<int, string> unpacked = await packagemanager.UnpackFiles(default_file_importer, qvfile);
                        if (reportprogress != null)
                            reportprogress(unpacked.Item2, LanraVia.eReportStatus.CompleteSuccess, 0);
                        return unpacked.Item1 > 0;
                    }

                    {
                        // Fallback: the file is imported directly with an empty override, so the
                        // worker falls back to maptablename.
                        Task<bool> imp = default_file_importer(packagefile, string.Empty);
                        await imp;
                        return imp.GetAwaiter().GetResult();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported rather than rethrown, so the method returns false. Like
                    // the progress calls above it, this call is skipped when reportprogress is null.
                    if (reportprogress != null)
                        reportprogress(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), LanraVia.eReportStatus.Error, 0);
                }
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try.
                if (!(packagemanager == null)) packagemanager.Dispose();
            }

            return res_success;
        }

        private sealed class FileImporter
        {
            public ReportProgressDelegate reportprogress;
            public bool savebasicmarks;
            public PackageImporter owner;
            public string maptablename;

            /// <summary>
            /// Tests the file type in order. Routing files only trigger a refresh of the routing
            /// files. Database files go to ImportManager with the root connection's source as the
            /// target, and succeed when at least one import is counted.
            /// </summary>
            internal async Task<bool> ImportFileAsync(string file, string override_maptablename)
            {
                if (LanraVia.Db.DbHelper.IsRoutingFile(file))
                {
                    LanraVia.Navi.RouterDbFactory.RefresRoutingFiles();
                    return true;
                }

                if (LanraVia.Db.DbHelper.IsDbFile(file))
                {
                    var importManager = new BelviVo.Import.ImportManager(reportprogress);

                    var dbdir = BelviVo.Database.ConnectionManager.RootConnection.Source;
                    Task<int> task = importManager.Import(new List<string>(new[] { file }), dbdir);
                    await task;
                    int imports = task.GetAwaiter().GetResult();
                    return imports > 0;
                }

                // Files with any of these endings count as handled without further work and return
                // true.
                if (file.EndsWithCaseInvariant(Wj.SJ0.Q903(134920)) ||
                    file.EndsWithCaseInvariant(Wj.SJ0.Q903(191964)) ||
                    file.EndsWithCaseInvariant(Wj.SJ0.Q903(191974)) ||
                    file.EndsWithCaseInvariant(Wj.SJ0.Q903(191992)))
                {
                    return true;
                }

                // The file is read as a JSON selection, and only a basic database mark is
                // accepted; any other selection falls through to the error report at the end.
                if (file.EndsWithCaseInvariant(Wj.SJ0.Q903(192002)))
                {
                    LanraVia.Db.Selection selection = LanraVia.Db.Selection.FromJson(System.IO.File.ReadAllText(file));
                    if (selection.IsBasicDatabaseMark)
                    {
                        // With savebasicmarks false the mark is not saved, reported or selected,
                        // yet it still becomes the Imported selection.
                        if (savebasicmarks)
                        {
                            LanraVia.Db.DefaultTables.AssignDefaultViewmodelAndCat(selection);  // ensures a default viewmodel and a category

                            await selection.Save(true);

                            string dbname = LanraVia.Db.DbHelper.GetDatabaseName(selection.MarkExFirstItem, true);
                            if (reportprogress != null)
                                reportprogress(string.Format(AppResources.ImportSuccessful + Wj.SJ0.Q903(181236), selection.ToString(), dbname), LanraVia.eReportStatus.CompleteSuccess, 0);

                            await QvxApp.CommandManager.UpdateAfterNew(selection, false);
                            await QvxApp.XplorerManager.SelectMark(selection.MarkExFirstItem);
                        }

                        // This replaces rather than extends Imported, so map entries added earlier
                        // in the same run are no longer in it.
                        owner.Imported = selection;
                        return true;
                    }
                }
                else
                {
                    // Any other file is offered to MapSourceFactory; a null result means it was
                    // not recognised and leads to the error report.
                    LanraVia.Db.MapItem mapitem = await MapSourceFactory.FromFileAsync(file, reportprogress);
                    if (mapitem != null)
                    {
                        var newmarkex = new LanraVia.Db.MapEx(mapitem, (LanraVia.Db.ViewModel)null);

                        string datasource_tablename;
                        // A non-empty override wins; for example, an empty override with
                        // maptablename "X" gives "X".
                        if (string.IsNullOrEmpty(override_maptablename))
                            datasource_tablename = maptablename;
                        else
                            datasource_tablename = override_maptablename;

                        LanraVia.Db.Categorie t;
                        // With no table name the default Routes table is used; otherwise a new
                        // Hint category is built under that name.
                        if (string.IsNullOrEmpty(datasource_tablename))
                            t = LanraVia.Db.DefaultDbs.GetTable(LanraVia.Db.DefaultDbs.TableType.Routes);
                        else
                        {
                            t = new LanraVia.Db.Categorie();
                            t.Datatype = LanraVia.Db.EnumsConsts.eDatatypes.Hint;
                            t.Name = datasource_tablename;
                        }

                        // saving the map into the database and the maybe new mapsource into datasources table
                        await QvxApp.DatabaseFactory.CheckStandardDbAndTable(newmarkex, LanraVia.Db.DefaultDbs.DbType.DataSources, t);

                        // An existing entry for the same map is overwritten before the new one is
                        // saved.
                        LanraVia.Db.DbHelper.NewMarkOverwriteIfExist(newmarkex);
                        await newmarkex.Save(true);

                        // Successful map imports accumulate here, so a package with several maps
                        // leaves all of them in Imported.
                        owner.Imported.Add(newmarkex);
                        return true;
                    }
                }

                // The file is reported with an error status and the method returns false.
                // reportprogress is called here only when it is set.
                if (reportprogress != null)
                    reportprogress(string.Concat(Wj.SJ0.Q903(192016), file), LanraVia.eReportStatus.Error, 0);
                return false;
            }
        }
    }
}
