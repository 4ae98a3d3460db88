/*
 * Shows Eto open-file dialogs for import tasks and remembers the user's last folder or file and
 * filter for each FileDialogPurpose. Both public methods follow the same order: load the stored
 * choices for the purpose, set the starting location, add the purpose's filters through
 * AddFilters, let FileDialogChoices apply the stored defaults, show the dialog, and on OK save the
 * new location with the chosen filter index. The multi-select variant stores only a folder while
 * the single-file variant stores a full path, which is why the latter checks whether the stored
 * value is a directory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Forms;
using LanraVia;
using LanraVia.Files;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer.Dialogs
{
    /// <summary>
    /// Adds no instance behaviour; its static methods build plain OpenFileDialog instances.
    /// </summary>
    public class OpenFileDialogEx : OpenFileDialog
    {
        /// <summary>
        /// File dialog for import purpose. Returns the chosen files, or null when cancelled
        /// </summary>
        public static List<string> OpenMultipleFilesDialog(FileDialogPurpose purpose, object title, object defaultPath, object owner)
        {
            var fdc = FileDialogChoices.TryLoadFileDialogChoices(purpose, defaultPath);
            // The stored value is used directly as the starting folder here, since this method
            // saves a folder rather than a file after each run.
            OpenFileDialog ofd = new OpenFileDialog() { Title = (string)title, Directory = new Uri(fdc.Filename), MultiSelect = true };

            AddFilters(ofd.Filters, purpose);
            // Runs after AddFilters so the dialog already holds this purpose's filters when the
            // stored choices are applied.
            FileDialogChoices.SetDefaultFiltersAndFolders(ofd, fdc);

            if (ofd.ShowDialog(null) == DialogResult.Ok)
            {
                // Only the folder of the first selected file is remembered, and the next call
                // opens there.
                var imgpath = System.IO.Path.GetDirectoryName(ofd.Filenames.FirstOrDefault());
                FileDialogChoices.SaveFileDialogChoices(purpose, imgpath, ofd.CurrentFilterIndex);
                return ofd.Filenames.ToList();
            }
            return null;
        }


        /// <summary>
        /// File dialog for import purpose. Returns the chosen file, or an empty string when cancelled
        /// </summary>
        public static string OpenFileWithMemoryDialog(FileDialogPurpose purpose, object title, object defaultPath, object owner)
        {
            var fdc = FileDialogChoices.TryLoadFileDialogChoices(purpose, defaultPath);
            OpenFileDialog ofd = new OpenFileDialog() { Title = (string)title };

            // A stored folder becomes the starting directory; a stored file path, as written by a
            // previous OK in this method, is preselected instead.
            if (HelperFiles.IsDirectory(fdc.Filename))
            {
                ofd.Directory = new Uri(fdc.Filename);
            }
            else
            {
                ofd.FileName = fdc.Filename;
            }

            AddFilters(ofd.Filters, purpose);
            FileDialogChoices.SetDefaultFiltersAndFolders(ofd, fdc);

            if (ofd.ShowDialog(null) == DialogResult.Ok)
            {
                // Saves the full chosen path, so the next call takes the else branch above and
                // preselects this file.
                FileDialogChoices.SaveFileDialogChoices(purpose, ofd.FileName, ofd.CurrentFilterIndex);
                return ofd.FileName;
            }
            return string.Empty;
        }


        /// <summary>
        /// Appends filters in a fixed order for each purpose. The filter index saved after a dialog
        /// counts into this list, so reordering or inserting entries changes which filter a stored
        /// index selects. Purposes without a case add nothing.
        /// </summary>
        private static void AddFilters(Collection<FileFilter> filters, FileDialogPurpose purpose)
        {
            switch (purpose)
            {
                case FileDialogPurpose.ImportPbf:
                    filters.Add(new FileFilter(AppResources.TextPBF, Filetypes.DialogExtensions(Subtype.Subtype_OSM_PBF)));
                    break;

                case FileDialogPurpose.InstallPackage:
                    filters.Add(new FileFilter(AppResources.TextPackages, Filetypes.DialogExtensions(Subtype.Subtype_Package)));
                    filters.Add(new FileFilter(AppResources.TextUpgradePackage, Filetypes.DialogExtensions(Subtype.Subtype_UpgradePackage)));
                    filters.Add(new FileFilter($"{AppResources.TextMap} {AppResources.TextRendertheme}", Filetypes.DialogExtensions(Subtype.Subtype_Theme)));
                    break;

                case FileDialogPurpose.ImportMap:
                    filters.Add(new FileFilter(AppResources.Rastermaps, Filetypes.DialogExtensions(Subtype.Subtype_RASTER)));
                    filters.Add(new FileFilter(AppResources.Vectormaps, Filetypes.DialogExtensions(Subtype.Subtype_VECTOR)));
                    filters.Add(new FileFilter($"{AppResources.TextMap} {AppResources.TextRendertheme}", Filetypes.DialogExtensions(Subtype.Subtype_Style)));
                    filters.Add(new FileFilter($"{AppResources.TextOffline} {AppResources.TextMap} To Qv", Filetypes.DialogExtensions(Subtype.Subtype_OFFLINE)));
                    filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
                    break;
                case FileDialogPurpose.ImportPhotos:
                    filters.Add(new FileFilter("Images", Filetypes.DialogExtensions(Subtype.Subtype_GEOINFORMATION_Geotagged_Photos)));
                    filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
                    break;
                case FileDialogPurpose.ImportTrRtWp:
                    // On this platform one combined filter lists the GPX and QMP extensions with
                    // no catch-all entry; elsewhere the track and route types are offered plus all
                    // files.
                    if (PlatformDependant.IsERX)
                    {
                        filters.Add(new FileFilter("Tracks/Routes/Waypoints", Strings.App_GPX_Extension, Strings.FileExtension_QMP));
                    }
                    else
                    {
                        filters.Add(new FileFilter("Tracks/Routes", Filetypes.DialogExtensions(Subtype.Subtype_GEOINFORMATION_Tracks_Routes)));
                        filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
                    }
                    break;
                case FileDialogPurpose.ImportGpsData:
                    filters.Add(DialogFilter("GPS"));
                    filters.Add(DialogFilter("GPSD"));
                    filters.Add(DialogFilter("NMEA"));
                    filters.Add(DialogFilter("QV"));
                    filters.Add(DialogFilter("QGPS"));
                    break;
                case FileDialogPurpose.ImportIcons:
                    filters.Add(new FileFilter("Icons", Filetypes.DialogExtensions(Subtype.Subtype_GEOINFORMATION_Icons)));
                    break;

                case FileDialogPurpose.ImportDbs:
                    // When the version has this flag, SQLite and ZIP databases plus all files are
                    // offered; otherwise only ZIP databases can be picked.
                    if (QvxApp.ActualVersion.HasFlag(Wj.Qjd.OnlyQvNotEr))
                    {
                        filters.Add(new FileFilter($"SQLite {AppResources.DatabasesText}", Filetypes.DialogExtensions(Subtype.Subtype_OSMDROID_Database_Sqlite)));
                        filters.Add(new FileFilter($"ZIP {AppResources.DatabasesText}", Filetypes.DialogExtensions(Subtype.Subtype_OSMDROID_Database_Zip)));
                        filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
                    }
                    else
                    {
                        filters.Add(new FileFilter($"ZIP {AppResources.DatabasesText}", Filetypes.DialogExtensions(Subtype.Subtype_OSMDROID_Database_Zip)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks the key up in Filetypes and builds a filter from that type's name and extension.
        /// </summary>
        private static FileFilter DialogFilter(string key)
        {
            var filetype = Filetypes.Find(key);
            return new FileFilter(filetype.Name, filetype.Extension);
        }



        public OpenFileDialogEx()
        {
        }
    }
}
