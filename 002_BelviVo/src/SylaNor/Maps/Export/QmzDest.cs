/*
 * Exports the chosen map area as a single QMZ tile file, using the settings held in a
 * MapExportParameter and edited through a small settings panel. The host must read
 * ParameterControl first, because it creates the file picker and the open-result link that Export
 * later uses. c1dn checks the filename, the key and the basemap permission, and stores the
 * destination in DestParams. PrepareExport runs one preparing pass of the map control. Export then
 * reads the filename on the UI thread and runs CreateQmz on a background task, which writes tiles
 * for every zoom level from the minimum up to the export level.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Tiles;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.World;
using SylaNor.Maps.Source;

namespace SylaNor.Maps.Export
{
    internal class QmzDest : IDestination
    {
        /// <summary>
        /// Replaced by the argument of PrepareExport and read by the settings panel's event
        /// handlers, so the panel and the export work on the same parameter object.
        /// </summary>
        MapExportParameter _parameter;
        Control _control;
        /// <summary>
        /// Null until the ParameterControl getter runs; Export and the link's click handler
        /// dereference these without checking.
        /// </summary>
        private SaveFilePickerControl _filePicker;
        private LinkButton btnOpenResult;


        public QmzDest(MapExportParameter parameter)
        {
            _parameter = parameter;
        }

        public Action ParameterChangedAction { get; set; }

        async Task IDestination.PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol)
        {
            _parameter = parameter;
            // Pages are limited by a pixel count instead of a physical page size; P1d0 and
            // CreateQmz read only Pages[0].
            _parameter.Prepare.MaxAreaPixelPage = LocationArea.MaxPixel;
            _parameter.Prepare.SizeOnePageMM = null;
            await mapcontrol.ExportMapAsync(parameter, true);
        }


        /// <summary>
        /// Returns true when Pages[0] exists and its pixel size converts to int; any exception,
        /// such as an empty page list, becomes the error text and false.
        /// </summary>
        bool IDestination.P1d0(out string error)
        {
            try
            {
                var page = _parameter.Prepare.Pages[0];
                Size bmpinfo = new Size((int)page.out_pixel_w, (int)page.out_pixel_h);
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = HelperX.CreateExeptionMessage(ex);
                
            }
            return false;
        }

        async Task IDestination.Export(IMapControlQvx1 mapcontrol)
        {
            // Move the actual work into a background task, so the UI is not blocked
            var filename = (string)_filePicker.Value; // This is a value selected on the UI thread (that's why we can do this here)
            // Kept disabled during the run so the link cannot open a file that is still being
            // written or has failed.
            btnOpenResult.Enabled = false;
            _parameter.ReportProgress(AppResources.TextExportingMap, eReportStatus.Progress, 1);
            await System.Threading.Tasks.Task.Run(async () =>
            {
                // Part two is actually calling the export
                await CreateQmz(mapcontrol, filename);
            });
            // Status is read only after the background task has finished; if CreateQmz returned
            // early, Status keeps its earlier value.
            if (_parameter.Status == ExportStatus.Success)
            {
                btnOpenResult.Enabled = true;
                _parameter.ReportProgress(AppResources.TextSuccess, eReportStatus.Completed);
            }
            else
                _parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.Completed);
        }


        async Task CreateQmz(IMapControlQvx1 mapcontrol, string filename)
        {
            MapItem sourceitem = null;
            if (_parameter.QmzCopyFromMap)
            {
                // The file is renamed after the first visible map's item, keeping the chosen
                // folder and extension: C:\out\a.qmz with a source named Topo becomes
                // C:\out\Topo.qmz.
                sourceitem = mapcontrol.Layer.FirstVisibeMap?.MarkEx.Mark as MapItem;
                if (sourceitem != null)
                    filename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filename), sourceitem.Name + System.IO.Path.GetExtension(filename));
            }

            // If the picker rejects the name, nothing is written and the method returns quietly.
            if (!_filePicker.GetFilename(filename, out string path))
                return;

            var mapitem = new MapItem
            {
                Name = System.IO.Path.GetFileNameWithoutExtension(path),
                Url = System.IO.Path.GetFileName(path)
            };
            // Stamps the application name and the local time, separated by a zero-width space.
            mapitem.Info = $"{QvxApp.NameVersion}{'\x200B'}{DateTime.Now.ToString()}";
            // The minimum never exceeds the export level: with QmzMinLevel 12 and ExportLevel 10
            // only level 10 is written, while 5 and 14 give levels 5 to 14.
            mapitem.MinZoomLevel = Math.Min(_parameter.ExportLevel, _parameter.QmzMinLevel);
            mapitem.MaxZoomLevel = _parameter.ExportLevel;
            mapitem.AreaNorth = _parameter.AreaWgs.North;
            mapitem.AreaSouth = _parameter.AreaWgs.South;
            mapitem.AreaWest = _parameter.AreaWgs.West;
            mapitem.AreaEast = _parameter.AreaWgs.East;

            // Take over the details of the map that is shown
            if (_parameter.QmzCopyFromMap && sourceitem != null)
            {
                mapitem.Scale = sourceitem.Scale;
                mapitem.Info = sourceitem.Info;
                mapitem.Name = sourceitem.Name;
            }


            #region setup export

            // A non-empty key sets Flags to 1, stores the key's checksum in Params and, if the key
            // is a module id, records it as well.
            if (!string.IsNullOrEmpty(_parameter.QmzKey))
            {
                mapitem.Flags = 1;
                if (ModuleIdHelper.IsModuleId(_parameter.QmzKey))
                    mapitem.SetModuleId(_parameter.QmzKey);
                mapitem.Params = TileSimpleCrypter.CheckSum(_parameter.QmzKey);
            }

            // The manager receives the new file stream and the item header, and it is disposed
            // when the loop ends or is cancelled.
            using (var qmzmanager = new LanraVia.Tiles.QmzManager(
                System.IO.File.Create(path),
                _parameter.QmzKey,
                mapitem,
                _parameter.ReportProgress)) // QMZ: only one file
            {
                var page = _parameter.Prepare.Pages[0];
                var bmpinfo = new Size((int)page.out_pixel_w, (int)page.out_pixel_h);

                // Every tile rendered during the loop is encoded in the selected image format and
                // added straight to the open QMZ.
                _parameter.Prepare.ProcessTileAction = (image, x, y, pageIndex, webtile) =>
                {
                    var data = image.A69(_parameter.QmzImageFormat.ToString());
                    qmzmanager.AddTile(data, webtile);
                };

                #endregion

                #region main export loop
                // ExportLevel is changed on each pass so the map control renders that zoom level.
                for (int i = mapitem.MinZoomLevel; i <= mapitem.MaxZoomLevel; i++)
                {
                    _parameter.ReportProgress($"{"QMZ"}... (1/2) ...{i}", eReportStatus.Progress);
                    _parameter.ExportLevel = i;

                    // Each level is run twice, first with true as in PrepareExport and then with
                    // false.
                    await mapcontrol.ExportMapAsync(_parameter, true);
                    await mapcontrol.ExportMapAsync(_parameter, false);

                    // Only cancellation stops the loop early; any other status lets the remaining
                    // levels run.
                    if (_parameter.Status == ExportStatus.Cancelled) break;
                }
                // Restores the export level that the user chose, which the loop had overwritten.
                _parameter.ExportLevel = mapitem.MaxZoomLevel;

                // We're done, binaries are ready
                if (_parameter.Status == ExportStatus.Success)
                    _parameter.ReportProgress("Layer...", eReportStatus.Progress);

                #endregion main export loop
            }
        }




        #region Gui stuff
        Control IDestination.ParameterControl
        {
            get
            {
                // Control Qmz
                int PAD = 65;

                // Each read of this property builds new controls and replaces _filePicker and
                // btnOpenResult.
                _filePicker =
                    new SaveFilePickerControl(
                        (FileDialogPurpose)_parameter.Format,
                        45);

                // The minimum level can be set from 0 to 18 in steps of 1.
                var exportlevelpicker = new LabelNumericStepper(AppResources.QmzDestMinLevel, _parameter.QmzMinLevel, 0, 18, 1, PAD);
                exportlevelpicker.OnNewValue += (s) =>
                {
                    _parameter.QmzMinLevel = (int)exportlevelpicker.Value;
                    // ParameterChangedAction is called without a null check, so it must be
                    // assigned before the user edits any value.
                    ParameterChangedAction();
                };

                var kmzkey = new LabelTextbox(AppResources.QmzDestPassword, _parameter.QmzKey, PAD, 0, false, true);
                // Typing only stores the key; listeners are notified when Enter is pressed.
                kmzkey.OnNewValue += (a) => { _parameter.QmzKey = kmzkey.Text; };
                kmzkey.OnEnterPressed += (a) => { ParameterChangedAction(); };


                var formatpicker = new OptionPicker<QmzImageFormat>(AppResources.QmzImageFormat, PAD, PAD, 0)
                {
                    Values = new System.Collections.Generic.List<QmzImageFormat>() { QmzImageFormat.Png, QmzImageFormat.Jpg }
                };
                formatpicker.OnNewValue += (s) =>
                {
                    _parameter.QmzImageFormat = formatpicker.SelectedItem;
                    ParameterChangedAction();
                };
                formatpicker.SelectedItem = _parameter.QmzImageFormat;

                var chkQmzCopyFromMap = new CheckBox { Text = AppResources.CheckBoxQmzCopyFrameBuffer, Checked = _parameter.QmzCopyFromMap };
                chkQmzCopyFromMap.CheckedChanged += (s, e) => { _parameter.QmzCopyFromMap = chkQmzCopyFromMap.Checked.Value; ParameterChangedAction(); };


                btnOpenResult = new LinkButton { Text = AppResources.TextShowOnDisc, Enabled = false, Height = 25 };
                // Opens the path currently held by the picker, which CreateQmz may have renamed
                // when it wrote the file.
                btnOpenResult.Click += (s, e) => Helper.OpenUrl(_filePicker.Value);



                //##########################
                // Set end result
                //##########################
                _control = StandardLayouts.VerticalMargin(
                    _filePicker,
                    btnOpenResult,
                    exportlevelpicker, kmzkey, formatpicker, chkQmzCopyFromMap,
                    new Eto.Drawing.Padding(0, 6, 0, 0)
                     );
                return _control;
            }
        }
        #endregion Gui stuff




        /// <summary>
        /// Runs three checks in order: the filename, the key limits and the basemap permission. Any
        /// failure clears DestParams, so no stale destination is left behind, while success stores
        /// the filename as the only entry.
        /// </summary>
        bool IDestination.c1dn(IMapControlQvx1 mapcontrol, out string error)
        {
            SaveFilePickerControl control = _filePicker;
            string value = control != null ? control.Value : null;

            if (string.IsNullOrEmpty((string)value))
            {
                _parameter.DestParams = null;
                error = AppResources.MessageErrorPleaseSetOutputFilename;
                return false;
            }

            if (!Limits.CheckQmzKey(_parameter, out error))
            {
                _parameter.DestParams = null;
                return false;
            }

            if (!mapcontrol.Layer.Basemap.IsExportAllowed())
            {
                _parameter.DestParams = null;
                error = QvLoc.Resources.Resources7.r6164;
                return false;
            }

            else
            {
                error = "";
                _parameter.DestParams = new System.Collections.Generic.List<object>() { _filePicker.Value };
                return true;
            }
        }
    }
}
