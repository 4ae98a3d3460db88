/*
 * Writes the map area in _parameter.AreaWgs into a new tile database file, rendering one pass per
 * zoom level. ParameterControl builds the file picker and the level, format and copy-from-map
 * editors, which write straight into the shared MapExportParameter. c1dn checks that a file is
 * chosen and that the basemap is a common tile map before Export runs. Export creates the database
 * and installs a ProcessTileAction callback that encodes each tile image and stores it with its
 * bounds. It then drives the map control level by level up to ExportLevel, finalizes the file and
 * reports the resulting status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Qmv;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Geo;
using LanraVia.Tiles;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor;
using SylaNor.Maps.Source;
using QvLoc.Resources;
using SQLite;
using Wj;
using BelviVo;
using BelviVo.UI;

namespace SylaNor.Maps.Export
{
    class QmvDest : IDestination
    {
        /// <summary>
        /// Shared with the map control; Export changes ExportLevel on it during the level loop and
        /// restores it afterwards.
        /// </summary>
        private MapExportParameter _parameter;

        private Control _control;
        /// <summary>
        /// Replaced each time ParameterControl is read, so c1dn and Export use the picker from the
        /// most recent read.
        /// </summary>
        private SaveFilePickerControl _filePicker;
        private LinkButton btnOpenResult;
        Action _parameterChangedAction;


        public QmvDest(MapExportParameter param)
        {
            _parameter = param;
        }

        /// <summary>
        /// Sets the page pixel limit to LocationArea.MaxPixel and clears the one-page millimetre
        /// size before running the map control's export with true.
        /// </summary>
        async Task IDestination.PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol)
        {
            _parameter = parameter;
            _parameter.Prepare.MaxAreaPixelPage = LocationArea.MaxPixel;
            _parameter.Prepare.SizeOnePageMM = null;
            await mapcontrol.ExportMapAsync(parameter, true);
        }

        public Action ParameterChangedAction { get => _parameterChangedAction; set => _parameterChangedAction = value; }

        Control IDestination.ParameterControl
        {
            get
            {
                int textWidth = 45;
                int W = 65;
                // The export format value is cast directly to a FileDialogPurpose to configure the
                // picker.
                _filePicker = new SaveFilePickerControl((FileDialogPurpose)_parameter.Format, textWidth);
                btnOpenResult = new LinkButton() { Text = AppResources.TextShowOnDisc, Enabled = false, Height = 25 };
                this.btnOpenResult.Click += (s, e) =>
                {
                    QvxApp.CommandManager.ShowOnDisc(_filePicker.Value);
                };
                // Lowest zoom level to include, limited to 0 through 18 in steps of 1.
                var exportlevelpicker = new LabelNumericStepper(SJ0.Q903(129052), _parameter.QmzMinLevel, 0, 18, 1, W, 0, "", 0, null);
                exportlevelpicker.OnNewValue += (s) =>
                {
                    _parameter.QmzMinLevel = (int)exportlevelpicker.Value;
                    ParameterChangedAction();
                };
                var formatpicker = new OptionPicker<QmzImageFormat>(SJ0.Q903(12612), W, W, 0) { Values = new List<QmzImageFormat>() { QmzImageFormat.Png, QmzImageFormat.Jpg } };
                formatpicker.OnNewValue += (f) =>
                {
                    _parameter.QmzImageFormat = formatpicker.SelectedItem;
                    ParameterChangedAction();
                };

                formatpicker.SelectedItem = _parameter.QmzImageFormat;

                var chkQmzCopyFromMap = new CheckBox { Text = SJ0.Q903(129074), Checked = _parameter.QmzCopyFromMap };
                chkQmzCopyFromMap.CheckedChanged += (s, e) =>
                {
                    _parameter.QmzCopyFromMap = chkQmzCopyFromMap.Checked.Value;
                    ParameterChangedAction();
                };

                _control = StandardLayouts.VerticalMargin(_filePicker, btnOpenResult, exportlevelpicker, formatpicker, chkQmzCopyFromMap, new Padding(0, 6, 0, 0));
                return _control;
            }
        }

        /// <summary>
        /// Succeeds only if a jFG can be built from the first prepared page's output pixel width
        /// and height; any exception is turned into reportstr instead.
        /// </summary>
        bool IDestination.P1d0(out string reportstr)
        {
            reportstr = string.Empty;
            try
            {
                Preparation.Page pag = _parameter.Prepare.Pages[0];
                new jFG((int)pag.out_pixel_w, (int)pag.out_pixel_h);
                return true;
            }
            catch (Exception ex)
            {
                reportstr = HelperX.CreateExeptionMessage(ex, false);
            }
            return false;
        }

        bool IDestination.c1dn(IMapControlQvx1 mapcontrol, out string reportstr)
        {
            // Each failed check sets DestParams to null, so no stale destination from an earlier
            // run survives.
            if (string.IsNullOrEmpty(_filePicker?.Value))
            {
                _parameter.DestParams = null;
                reportstr = SJ0.Q903(129126);
                return false;
            }
            if (!mapcontrol.Layer.Basemap.IsCommonTileMap())
            {
                _parameter.DestParams = null;
                reportstr = Resources7.r6164;
                return false;
            }
            reportstr = "";
            // On success the chosen path is the single destination parameter.
            _parameter.DestParams = new List<object>() { _filePicker.Value };
            return true;
        }

        async Task IDestination.Export(IMapControlQvx1 mapcontrol)
        {
            string filename = _filePicker.Value;
            // Stays disabled until the export ends with Success.
            btnOpenResult.Enabled = false;
            _parameter.ReportProgress(SJ0.Q903(179064), eReportStatus.Start, 1);
            await Task.Run(async () =>
            {
                MapItem map = null;
                if (_parameter.QmzCopyFromMap)
                {
                    // Uses the first visible map's item, if any, to name the file and to copy its
                    // metadata later.
                    map = mapcontrol.Layer.FirstVisibeMap?.MarkEx.Mark as MapItem;
                    if (map != null)
                    {
                        // Keeps the chosen folder but swaps the file name for the map's name plus
                        // a fixed suffix.
                        filename = Path.Combine(Path.GetDirectoryName(filename), map.Name + SJ0.Q903(26940));
                    }
                }

                // If the picker rejects the name, the lambda returns without writing, and the
                // status report below still runs.
                if (!_filePicker.GetFilename(filename, out string path))
                {
                    return;
                }

                // For example ExportLevel 15 and QmzMinLevel 10 give levels 10 to 15, six passes;
                // QmzMinLevel 17 gives min(15, 17) = 15, a single pass.
                int exportLevel = Math.Min(_parameter.ExportLevel, _parameter.QmzMinLevel);

                MapItem mapitem = new MapItem()
                {
                    Name = Path.GetFileNameWithoutExtension(path),
                    Url = Path.GetFileName(path),
                    Info = SJ0.Q903(191754) + QvxApp.NameVersion + SJ0.Q903(902) + DateTime.Now.ToString(),
                    MinZoomLevel = exportLevel,
                    MaxZoomLevel = _parameter.ExportLevel,
                    AreaNorth = _parameter.AreaWgs.North,
                    AreaSouth = _parameter.AreaWgs.South,
                    AreaWest = _parameter.AreaWgs.West,
                    AreaEast = _parameter.AreaWgs.East
                };
                if (_parameter.QmzCopyFromMap && map != null)
                {
                    mapitem.Scale = map.Scale;
                    mapitem.Info = map.Info;
                    mapitem.Name = map.Name;
                }

                using (SQLiteConnectionEx vecMapConnection = new SQLiteConnectionEx(path, false, true))
                {
                    VectorMap vecMap = new VectorMap(vecMapConnection);
                    vecMap.CreateNew(mapitem);
                    StyleTags styletag = new StyleTags()
                    {
                        Id = 100000,
                        Count = 1,
                        Z0 = 0.0f,
                        Z1 = 18.0f,
                        Tags = SJ0.Q903(191788)
                    };
                    // Ids are pre-incremented, so the first stored tile gets 1001.
                    int _id = 1000;

                    // Assigned before the level loop so it is in place when the passes below run.
                    _parameter.Prepare.ProcessTileAction = (image, x, y, page, webtile) =>
                    {
                        // Tiles whose image returns true from V6p are skipped without being
                        // encoded.
                        if (!image.V6p())
                        {
                            byte[] bitmap = image.A69(_parameter.QmzImageFormat.ToString());
                            webtile.RecalcBounds();
                            // The z range spans half a level on each side, so a zoom-12 tile
                            // covers 11.5 to 12.5.
                            LanraVia.Qmv.Tile tile = new LanraVia.Qmv.Tile()
                            {
                                Id = ++_id,
                                Bitmap = bitmap,
                                StyleId = styletag.Id,
                                Boundingbox = new BoundingBox() { X0 = (float)webtile.West, X1 = (float)webtile.East, Y0 = (float)webtile.South, Y1 = (float)webtile.North, Z0 = webtile.Z - 0.5f, Z1 = webtile.Z + 0.5f },
                                Left = (float)webtile.West,
                                Right = (float)webtile.East,
                                Bottom = (float)webtile.South,
                                Top = (float)webtile.North
                            };
                            // Count starts at 1 and rises once per stored tile, so three stored
                            // tiles leave it at 4.
                            if (tile.Bitmap != null)
                            {
                                styletag.Count++;
                                vecMap.AddTile(tile);
                            }
                        }
                    };

                    // Runs from the lower level up; ExportLevel is set to the current level before
                    // each render.
                    for (int level = mapitem.MinZoomLevel; level <= mapitem.MaxZoomLevel; level++)
                    {
                        // A fixed statement is executed before each level's export, with a second
                        // one after it.
                        vecMap.Connection.Execute(SJ0.Q903(191832));
                        _parameter.ReportProgress(SJ0.Q903(191870) + level.ToString(), eReportStatus.Start, 0);
                        _parameter.ExportLevel = level;
                        // The true call matches the one PrepareExport makes; the false call
                        // follows it for the same level.
                        await mapcontrol.ExportMapAsync(_parameter, true);
                        await mapcontrol.ExportMapAsync(_parameter, false);
                        vecMap.Connection.Execute(SJ0.Q903(191886));
                        // A cancel stops further levels, but the file is still finalized with the
                        // tiles already stored.
                        if (_parameter.Status == ExportStatus.Cancelled)
                        {
                            break;
                        }
                    }

                    // Puts ExportLevel back to the top level after the loop changed it.
                    _parameter.ExportLevel = mapitem.MaxZoomLevel;
                    // The single style entry carries the final tile count.
                    vecMap.FinalizeNewMap(new List<StyleTags>() { styletag }, _parameter.ReportProgress, false);
                    if (_parameter.Status == ExportStatus.Success)
                    {
                        _parameter.ReportProgress(SJ0.Q903(191926), eReportStatus.Start, 0);
                    }
                }
            });
            // Runs after the background work, whether it finished, returned early or stopped; only
            // Success enables the show-on-disc link.
            if (_parameter.Status == ExportStatus.Success)
            {
                btnOpenResult.Enabled = true;
                _parameter.ReportProgress(AppResources.TextSuccess, eReportStatus.Finished, 0);
            }
            else
            {
                _parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.Finished, 0);
            }
        }
    }
}
