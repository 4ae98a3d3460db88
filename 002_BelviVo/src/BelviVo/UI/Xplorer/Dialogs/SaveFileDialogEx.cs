/*
 * Shows Eto save-file dialogs for export tasks and maps each export purpose to its file filter.
 * SaveFileExportDialog loads the stored choice for the purpose, splits it into a starting folder
 * and a file name, adds the filter, lets FileDialogChoices apply stored defaults, and on OK saves
 * the chosen path and filter index. GetFilenameByFilterAndPathOrDefault reuses the same filter
 * table to force a file name onto the purpose's extension without showing a dialog.
 */
using LanraVia.Files;
using System.Collections.ObjectModel;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class SaveFileDialogEx : SaveFileDialog
    {
        #region Static members

        /// <summary>
        /// File dialog for export purpose. Always returns string
        /// </summary>
        public static string SaveFileExportDialog(FileDialogPurpose purpose, object title, object defaultPath, object owner)
        {
            var fdc = FileDialogChoices.TryLoadFileDialogChoices(purpose, defaultPath);
            // The stored value is a full path, as written on OK below, so its file part prefills
            // the name box and its folder part sets the starting directory.
            var sfd = new SaveFileDialog()
            {
                Title = (string)title,
                FileName = System.IO.Path.GetFileName(fdc.Filename),
                Directory = new System.Uri(System.IO.Path.GetDirectoryName(fdc.Filename)),
            };

            AddFilters(sfd.Filters, purpose);
            FileDialogChoices.SetDefaultFiltersAndFolders(sfd, fdc);

            // Unlike the open dialogs, the owner is passed as the parent, so it has to be a
            // Control or null; any other type makes the cast throw InvalidCastException.
            if (sfd.ShowDialog((Control)owner) == DialogResult.Ok)
            {
                FileDialogChoices.SaveFileDialogChoices(purpose, sfd.FileName, sfd.CurrentFilterIndex);
                return sfd.FileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Needs to have one filter in filters or nothing will be done
        /// </summary>
        public static string GetFilenameByFilterAndPathOrDefault(object fileName, FileDialogPurpose purpose)
        {
            // Null or empty input is returned as is, without building any filters.
            if (string.IsNullOrEmpty((string)fileName))
            {
                return (string)fileName;
            }

            var filters = new Collection<FileFilter>();
            AddFilters(filters, purpose);
            // Purposes with no export filter, such as every import purpose, leave the name
            // unchanged.
            if (filters.Count == 0)
            {
                return (string)fileName;
            }
            // Only the first extension of the first filter is used, e.g. "track.txt" with
            // ExportCsv gives "track.csv", once the leading "*" is trimmed from the extension.
            return System.IO.Path.ChangeExtension((string)fileName, filters[0].Extensions[0].TrimStart('*'));
        }

        /// <summary>
        /// Adds exactly one filter for each listed purpose and none otherwise.
        /// GetFilenameByFilterAndPathOrDefault takes its target extension from the first extension
        /// of this first filter, so the order of extensions given here decides the renamed suffix.
        /// </summary>
        private static void AddFilters(Collection<FileFilter> filters, FileDialogPurpose purpose)
        {
            switch (purpose)
            {
                case FileDialogPurpose.ExportGpx:
                    filters.Add(new FileFilter(AppResources.TextGPXData, new[] { Strings.App_GPX_Extension }));
                    break;
                case FileDialogPurpose.ExportCsv:
                    filters.Add(new FileFilter(AppResources.TextCSVData, "*.csv"));
                    break;
                case FileDialogPurpose.ExportMapQmv:
                    filters.Add(new FileFilter(AppResources.TextQvMap, Strings.Rtfc_Qmv_Extension));
                    break;
                case FileDialogPurpose.ExportMapQmz:
                    filters.Add(new FileFilter($"{AppResources.TextCompressed} {AppResources.TextQvMap}", Strings.Rtfc_Qmz_Extension));
                    break;
                case FileDialogPurpose.ExportMapPng:
                // Map PNG export and both screenshot purposes share the same PNG filter, and
                // therefore the same renamed extension.
                case FileDialogPurpose.SaveScreenshot:
                case FileDialogPurpose.SaveScreenshotWiki:
                    filters.Add(new FileFilter($"PNG {AppResources.TextMap}", Strings.FileExtension_PNG));
                    break;
                case FileDialogPurpose.ExportMapJpg:
                    filters.Add(new FileFilter($"JPG {AppResources.TextMap}", Strings.FileExtension_JPG));
                    break;
                case FileDialogPurpose.ExportItn:
                    filters.Add(new FileFilter(AppResources.TextItn, Strings.FileExtension_ITN));
                    break;
                case FileDialogPurpose.ExportQmp:
                    filters.Add(new FileFilter(AppResources.TextQmp, Strings.FileExtension_QMP));
                    break;
                case FileDialogPurpose.ExportKml:
                    filters.Add(new FileFilter(AppResources.TextKml, Strings.Filetype_Extension_Kml));
                    break;
                case FileDialogPurpose.ExportKmz:
                    filters.Add(new FileFilter(AppResources.TextKmz, Strings.Filetype_Extension_Kmz));
                    break;
                case FileDialogPurpose.ExportFit:
                    filters.Add(new FileFilter("Garmin .FIT", Strings.Filetype_Extension_Fit));
                    break;
                // Other purposes get no filter: the save dialog then shows none, and the rename
                // helper returns names unchanged.
                default:
                    break;
            }
        }

        #endregion Static members
    }
}
