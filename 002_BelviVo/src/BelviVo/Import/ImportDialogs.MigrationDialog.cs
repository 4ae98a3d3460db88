/*
 * Two import entry points. Import lets the user pick several files, imports every datatype from
 * them into DefaultDest, and then invokes RefreshAction on DefaultDest. AdvancedImport_Dialog
 * creates a fresh ImportDialogs instance and fills its fields: folder label, category checkboxes,
 * select-all box, progress control, results box and file list. It then wires the folder, search
 * and start handlers to that instance and awaits a modal DialogEx. Because the handlers are
 * instance methods, they share the fields assigned here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        public static async Task Import()
        {
            // A null result skips both the import and the refresh.
            List<string> e = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportGpsData, AppResources.ImportSelectFile, "", QvxApp.MainWindow);
            if (e != null)
            {
                // The selected paths are imported with every mark of the file into DefaultDest.
                Task<Selection> task = ImportFiles(e.ToArray(), new List<eDatatypes>
                {
                    eDatatypes.All
                }, DefaultDest);
                await task;
                // Awaiting the import first means RefreshAction runs only after ImportFiles has
                // finished writing into DefaultDest.
                RefreshAction.Invoke(DefaultDest);
            }
        }

        /// <summary>
        /// Passes the same destination and refresh delegate that Import uses to InvokeRefreshAsync.
        /// </summary>
        private static async Task RefreshActionASync()
        {
            await InvokeRefreshAsync(DefaultDest, RefreshAction);
        }

        public static async Task AdvancedImport_Dialog()
        {
            // Each call builds its own instance, so the field state below belongs to one dialog
            // only.
            var advanced = new ImportDialogs();
            // The dialog stays null until the DialogEx is built near the end, after all controls
            // and handlers exist.
            advanced.dialog = null;
            string title = AppResources.Migrate1;
            string intro = AppResources.Migrate2;
            advanced.startfolder = "";
            var btnpath = new ButtonEx
            {
                Text = AppResources.ChooseFolder + " ..."
            };
            advanced.lblFolder = new Label
            {
                Text = advanced.startfolder
            };
            var btnSearch = new ButtonEx
            {
                Text = AppResources.TextSearch
            };
            var lblSearch = new Label
            {
                Text = ""
            };
            // The layouts pick boxes by index 0 to 8, so reordering this list changes which
            // categories show up in the reduced layout. Each Tag string labels its category. The
            // last entry is an extra select-all box, checked by default, separate from
            // chkSelectAll.
            advanced.chkAll = new List<CheckBox>
            {
                new CheckBox
                {
                    Text = AppResources.MigrateHistGPS,
                    Tag = "GPSHIST"
                },
                new CheckBox
                {
                    Text = "(" + AppResources.MigrateOSATrack + ")",
                    Tag = "GPS_LOG"
                },
                new CheckBox
                {
                    Text = AppResources.MigrateGPX,
                    Tag = "GPX_DATA"
                },
                new CheckBox
                {
                    Text = AppResources.MigratePresets,
                    Tag = "GPX_PRESETS"
                },
                new CheckBox
                {
                    Text = AppResources.MigrateCacheLong,
                    Tag = "CACHESLONG"
                },
                new CheckBox
                {
                    Text = AppResources.MigrateCacheShort,
                    Tag = "CACHESSHORT"
                },
                new CheckBox
                {
                    Text = AppResources.MigratePocketQuery + " (PQ)",
                    Tag = "PM_CACHE"
                },
                new CheckBox
                {
                    Text = "Sigpacc",
                    Tag = "SIGPACC"
                },
                new CheckBox
                {
                    Text = AppResources.SelectAll,
                    Tag = AppResources.SelectAll,
                    Checked = true
                }
            };
            advanced.chkSelectAll = new CheckBox
            {
                Text = AppResources.SelectAll
            };
            // Toggling chkSelectAll goes to chkSelectAall on this instance.
            advanced.chkSelectAll.CheckedChanged += advanced.chkSelectAall;
            advanced.progress = new ReportProgressControl(false, false, false);
            advanced.txtResults = new TextBoxReadonly();
            StackLayout layout;
            // When y1hd returns true, all nine list boxes are laid out in rows. Otherwise only
            // indices 0, 1 and 8 appear, and boxes 2 to 7 are never added to the form.
            if (QvxApp.ActualVersion.y1hd(Wj.Qjd.ImportOther))
            {
                layout = StandardLayouts.VerticalMargin(
                    new Label { Text = intro },
                    StandardLayouts.CenterVertical(btnpath, advanced.lblFolder),
                    StandardLayouts.CenterVertical(advanced.chkAll[0], advanced.chkAll[1]),
                    StandardLayouts.CenterVertical(advanced.chkAll[2], advanced.chkAll[3], advanced.chkAll[4]),
                    StandardLayouts.CenterVertical(advanced.chkAll[5], advanced.chkAll[6], advanced.chkAll[7]),
                    StandardLayouts.CenterVertical(advanced.chkAll[8], advanced.chkSelectAll),
                    StandardLayouts.CenterVertical(btnSearch, lblSearch),
                    advanced.progress,
                    new StackLayoutItem(advanced.txtResults, HorizontalAlignment.Stretch, expand: true));
            }
            else
            {
                layout = StandardLayouts.VerticalMargin(
                    new Label { Text = intro },
                    StandardLayouts.CenterVertical(btnpath, advanced.lblFolder),
                    StandardLayouts.CenterVertical(advanced.chkAll[0], advanced.chkAll[1]),
                    StandardLayouts.CenterVertical(advanced.chkAll[8]),
                    StandardLayouts.CenterVertical(btnSearch, lblSearch),
                    advanced.progress,
                    new StackLayoutItem(advanced.txtResults, HorizontalAlignment.Stretch, expand: true));
            }
            btnpath.Click += advanced.chooseimportfolderRun;
            // The list starts empty before any button handler can run.
            advanced._files = new List<string>();
            btnSearch.Click += advanced.OnSearchClick;
            // This becomes the action of the dialog's StartImport button.
            Action startImport = advanced.OnStartImport;
            Logger.Write(LogLevel.Info, "ImportDialogs.AdvancedImport_Dialog", 0, "");
            string caption = AppResources.MigrateFrom;
            advanced.dialog = new DialogEx(caption, title, layout, AppResources.StartImport, startImport, true, true, true);
            // Overrides the dialog's size with a fixed 500 by 550.
            advanced.dialog.Size = new Eto.Drawing.Size(500, 550);
            advanced.dialog.DefaultButton.Text = AppResources.StartImport;
            // Returns only after the modal dialog has closed.
            await advanced.dialog.ShowModalAsync();
        }
    }
}
