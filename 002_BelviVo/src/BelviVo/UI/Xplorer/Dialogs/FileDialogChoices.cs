/*
 * Chooses the starting file name for a file dialog according to its purpose, and stores the user's
 * final choice in the application settings under that purpose. Before a dialog is shown, a caller
 * asks TryLoadFileDialogChoices or TryLoadStoredFileDialogChoices for a FileDialogChoice, and may
 * apply its filter index with SetDefaultFiltersAndFolders. After the user confirms, the caller
 * passes the chosen file to SaveFileDialogChoices so the next load for that purpose finds it.
 * FromEnsDataType turns a data type into the purpose used as the settings key.
 */
using Eto.Forms;
using Newtonsoft.Json;
using static LanraVia.Db.EnumsConsts;
using BelviVo.Settings;
using System;
using System.Collections.Generic;
using System.IO;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class FileDialogChoices
    {
        public FileDialogChoices()
        {
        }

        /// <summary>
        /// Both arguments are cast inside the try, so a wrong type, a null choice or a rejected
        /// index is swallowed and the dialog keeps its current filter.
        /// </summary>
        public static void SetDefaultFiltersAndFolders(object _FileDialog, object _FileType)
        {
            try
            {
                ((Eto.Forms.FileDialog)_FileDialog).CurrentFilterIndex = ((FileDialogChoice)_FileType).Filterindex;
            }
            catch
            { }
        }

        /// <summary>
        /// The suggested file wins whenever its folder exists; a bare suggested name goes into the
        /// export root. Otherwise the stored file is used,
        /// and the export or import root is the last fallback. Only the filter returned from here
        /// carries Filterindex 0; the stored index is not copied.
        /// </summary>
        public static FileDialogChoice TryLoadFileDialogChoices(FileDialogPurpose _Purpose, object _SuggestedSaveFile)
        {
            FileDialogChoice _Stored;
            bool _Dlg = QvxApp.Settings.Dialogs.FileChoices.TryGetValue(_Purpose, out _Stored);
            // A stored entry is used as a fallback only while its folder still exists; a stored
            // bare name also fails this check.
            if (_Dlg && _Stored.NoValidFile) _Dlg = false;
            // A suggestion that is not a string throws InvalidCastException here, outside any try;
            // a null suggestion is allowed and leaves Filename null.
            FileDialogChoice _Filter = new FileDialogChoice { Filename = (string)_SuggestedSaveFile };
            switch (_Purpose)
            {
                case FileDialogPurpose.ExportMapPng:
                case FileDialogPurpose.ExportMapJpg:
                case FileDialogPurpose.ExportMapQmv:
                case FileDialogPurpose.ExportMapQmz:
                    // Example: suggested "map.png" becomes ExportRoot\map.png. Suggested
                    // "D:\gone\map.png" becomes the stored file if one passed the check above,
                    // otherwise ExportRoot itself, since combining with "" adds nothing.
                    if (_Filter.JustFileNoFolder)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, _Filter.Filename);
                    else if (_Filter.NoValidFile)
                        _Filter.Filename = _Dlg ? _Stored.Filename : Path.Combine(QvxApp.ExportRoot, "");
                    return _Filter;
                case FileDialogPurpose.ExportGpx:
                case FileDialogPurpose.ExportItn:
                case FileDialogPurpose.ExportKml:
                case FileDialogPurpose.ExportKmz:
                case FileDialogPurpose.ExportCsv:
                case FileDialogPurpose.ExportQmp:
                case FileDialogPurpose.SaveScreenshot:
                case FileDialogPurpose.SaveScreenshotWiki:
                    if (_Filter.JustFileNoFolder)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, _Filter.Filename);
                    else if (_Filter.NoValidFile)
                        _Filter.Filename = _Dlg ? _Stored.Filename : Path.Combine(QvxApp.ExportRoot, "");
                    return _Filter;
                case FileDialogPurpose.ImportMap:
                case FileDialogPurpose.ImportTrRtWp:
                case FileDialogPurpose.ImportDbs:
                case FileDialogPurpose.ImportGpsData:
                case FileDialogPurpose.ImportIcons:
                case FileDialogPurpose.ImportPhotos:
                case FileDialogPurpose.InstallPackage:
                case FileDialogPurpose.ImportPbf:
                case FileDialogPurpose.ImportWebTilesLocal:
                    // Imports do not prefix bare names with a root. A bare name fails NoValidFile,
                    // so it is replaced by the stored file or by the trimmed import root.
                    if (_Filter.NoValidFile)
                        _Filter.Filename = _Dlg ? _Stored.Filename : Path.Combine(QvxApp.ImportRoot, "").Trim();
                    return _Filter;
                default:
                    return _Filter;
            }
        }

        /// <summary>
        /// Unlike TryLoadFileDialogChoices, a stored entry replaces the suggestion whenever one
        /// exists, even if its folder is gone, and its Filterindex comes along. The stored object
        /// itself is returned, so the Filename fixes below also change the entry held in the
        /// settings.
        /// </summary>
        public static FileDialogChoice TryLoadStoredFileDialogChoices(FileDialogPurpose _Purpose, object _SuggestedSaveFile)
        {
            FileDialogChoice _Stored;
            bool _Dlg = QvxApp.Settings.Dialogs.FileChoices.TryGetValue(_Purpose, out _Stored);
            FileDialogChoice _Filter = new FileDialogChoice { Filename = (string)_SuggestedSaveFile };
            switch (_Purpose)
            {
                case FileDialogPurpose.ExportMapPng:
                case FileDialogPurpose.ExportMapJpg:
                case FileDialogPurpose.ExportMapQmv:
                case FileDialogPurpose.ExportMapQmz:
                // SaveScreenshotWiki is not listed in this method, so for that purpose it reaches
                // default and the suggestion comes back unchanged.
                case FileDialogPurpose.SaveScreenshot:
                    if (_Dlg) _Filter = _Stored;
                    if (_Filter.JustFileNoFolder)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, _Filter.Filename);
                    else if (_Filter.NoValidFile)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, "");
                    return _Filter;
                case FileDialogPurpose.ExportGpx:
                case FileDialogPurpose.ExportItn:
                case FileDialogPurpose.ExportKml:
                case FileDialogPurpose.ExportKmz:
                case FileDialogPurpose.ExportCsv:
                case FileDialogPurpose.ExportQmp:
                    if (_Dlg) _Filter = _Stored;
                    if (_Filter.JustFileNoFolder)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, _Filter.Filename);
                    else if (_Filter.NoValidFile)
                        _Filter.Filename = Path.Combine(QvxApp.ExportRoot, "");
                    return _Filter;
                case FileDialogPurpose.ImportMap:
                case FileDialogPurpose.ImportTrRtWp:
                case FileDialogPurpose.ImportDbs:
                case FileDialogPurpose.ImportGpsData:
                case FileDialogPurpose.ImportIcons:
                case FileDialogPurpose.ImportPhotos:
                case FileDialogPurpose.InstallPackage:
                case FileDialogPurpose.ImportPbf:
                case FileDialogPurpose.ImportWebTilesLocal:
                    // An invalid stored or suggested import path falls back to the trimmed import
                    // root. There is no bare-name handling here, because a bare name already fails
                    // NoValidFile.
                    if (_Dlg) _Filter = _Stored;
                    if (_Filter.NoValidFile)
                        _Filter.Filename = Path.Combine(QvxApp.ImportRoot, "").Trim();
                    return _Filter;
                default:
                    return _Filter;
            }
        }

        public static void SaveFileDialogChoices(FileDialogPurpose _Purpose, object _ChosenFile, int _FilterIndex)
        {
            // Removing first means the Add never meets an existing key for this purpose, so a
            // repeat save overwrites the earlier choice.
            QvxApp.Settings.Dialogs.FileChoices.Remove(_Purpose);
            QvxApp.Settings.Dialogs.FileChoices.Add(_Purpose, new FileDialogChoice { Filename = (string)_ChosenFile, Filterindex = _FilterIndex });
        }

        /// <summary>
        /// Tracks, routes and waypoints share one purpose and so share one remembered file. Any
        /// data type not listed falls back to ExportMapPng.
        /// </summary>
        public static FileDialogPurpose FromEnsDataType(eDatatypes _Data)
        {
            switch (_Data)
            {
                case eDatatypes.Tracks:
                case eDatatypes.Routes:
                case eDatatypes.Waypoints:
                    return FileDialogPurpose.ImportTrRtWp;
                case eDatatypes.Maps:
                    return FileDialogPurpose.ImportMap;
                case eDatatypes.Databases:
                    return FileDialogPurpose.ImportDbs;
                case eDatatypes.Photos:
                    return FileDialogPurpose.ImportPhotos;
                default:
                    return FileDialogPurpose.ExportMapPng;
            }
        }

    }
}
