/*
 * Exchanges marks with a Garmin device that is mounted as a drive, where the device's Source is
 * the drive root path. CheckCapabilities fills _gdx from the drive, using GarminDevice.xml or a
 * NewFiles folder, and _gdx supplies the paths, capabilities and limits that Receive and Send then
 * use. Receive imports the gpx, tcx and fit files it finds and maps their symbols to internal
 * styles. Send converts each mark the device supports and writes them all to one GPX file, which
 * it copies to the upload path. The route fill-up flag is shared state: settings set it, the
 * checkbox from SendParameterControl changes it, and Send reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Import;
using LanraVia.Gps;
using LanraVia.Localization;
using LanraVia.Db.Style;
using BelviVo.Import;
using BelviVo;
using ZensaLix;
using BelviVo.Settings;
using LanraVia.Export;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI;
namespace ZensaLix.Usb
{
    public class GarminGpx : IGpsDataProvider
    {
        IDevice _device;
        private IFileOperations _fileOperations;
        /// <summary>
        /// Replaced by CheckGarminGPX; until then it is either the instance passed in or a
        /// default-constructed one, so paths and capabilities come from there.
        /// </summary>
        GarminDeviceXml _gdx;

        /// <summary>
        /// Passed to GarminHelper.ConvertRoute in Send; the checkbox in SendParameterControl
        /// changes it and saves it back to settings.
        /// </summary>
        bool _fillupRoutepoints;

        public GarminGpx(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
            _gdx = new GarminDeviceXml();
            _fillupRoutepoints = QvxApp.Settings.MarksExportParameter.GarminRouteFillUp;
        }
        /// <summary>
        /// Takes an already populated device description, so paths and capabilities are usable even
        /// without calling CheckCapabilities.
        /// </summary>
        public GarminGpx(IDevice device,GarminDeviceXml gdx, IFileOperations fileoperations)
        {
            _device = device;
            _gdx = gdx;
            _fillupRoutepoints = QvxApp.Settings.MarksExportParameter.GarminRouteFillUp;
            _fileOperations = fileoperations;
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Only a device of type Usb_Garmin_gpx is re-detected; any other type just gets the
        /// capabilities of the current _gdx.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            try
            {
                if (_device.Devicetype == DeviceType.Usb_Garmin_gpx)
                {
                    string drive = _device.Source as string;

                    // If neither the XML file nor the NewFiles folder exists, _gdx is left as it
                    // was.
                    CheckGarminGPX(drive);
                }
                return Capabilities;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Name, Limits and Capabilities are read-only views of _gdx; their setters throw.
        /// </summary>
        public string Name {
            get { return _gdx.Name; }
            set { throw new NotImplementedException(); }
        }

        public GpsDeviceLimits Limits {
            get { return _gdx.Limits; }
            set { throw new NotImplementedException(); }
        }

        public Capabilities Capabilities {
            get {  return _gdx.Capabilities; }
            set { throw new NotImplementedException(); }
        }

        string _info;
        public string Info {
            get { return _info; }
            set { 
                _info = value;
            }
        }

        public string Source {
            // Read as the drive root, the same cast CheckCapabilities uses; the setter ignores any
            // value.
            get { return _device.Source as string; }
            set { }
        }

        ViewModel _dataAsTempViewmodel = null;
        public ViewModel DataAsTempViewmodel {
            get { return _dataAsTempViewmodel; }
            set { 
                _dataAsTempViewmodel = value;
            }
        }

        public bool GpsOnlineActive {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string StatusText {
            get { throw new NotImplementedException(); }
        }

        public async Task<List<IMarkEx>> Receive()
        {
            List<IMarkEx> _marks = new List<IMarkEx>();

            //we have to check features which files are available (there is no way to find out without trying)
            await Task.Run(async () =>
            {
                try
                {
                    // Each entry pairs a list of files with the string passed as the fourth
                    // argument of ImportManager.Import for those files.
                    List<Tuple<List<FileProperties>, string>> to_import_list = new List<Tuple<List<FileProperties>, string>>();
                    List<FileProperties> fps;

                    //unique gpx file naming convention!
                    fps = _fileOperations.GetFiles(_gdx.mDownloadPath, "*.gpx", false, false);
                    if (fps.Count > 0)
                        to_import_list.Add(new Tuple<List<FileProperties>, string>(fps, ""));

                    // When download and upload paths are the same folder, it is listed only once,
                    // so its files are not imported twice.
                    if (_gdx.mDownloadPath != _gdx.mUploadPath)
                    {
                        fps = _fileOperations.GetFiles(_gdx.mUploadPath, "*.gpx", false, false);
                        if (fps.Count > 0)
                            to_import_list.Add(new Tuple<List<FileProperties>, string>(fps, ""));
                    }

                    // TCX and FIT folders are optional and searched only when the device
                    // description gives a path for them.
                    if (!string.IsNullOrEmpty(_gdx.mDownloadPathTcx))
                    {
                        fps = _fileOperations.GetFiles(_gdx.mDownloadPathTcx, "*.tcx", false, false);
                        if (fps.Count > 0)
                            to_import_list.Add(new Tuple<List<FileProperties>, string>(fps, "http://www.topografix.com/GPX/gpx_overlay/0/4"));
                    }

                    if (!string.IsNullOrEmpty(_gdx.mDownloadPathFit))
                    {
                        fps = _fileOperations.GetFiles(_gdx.mDownloadPathFit, "*.fit", false, false);
                        if (fps.Count > 0)
                            to_import_list.Add(new Tuple<List<FileProperties>, string>(fps, "http://www.garmin.com/xmlschemas/TrackPointExtension/v1"));
                    }

                    fps = _fileOperations.GetFiles(Path.Combine(_gdx.mUploadPath, "Subfolder"), "*.gpx", false, false);
                    if (fps.Count > 0)
                        to_import_list.Add(new Tuple<List<FileProperties>, string>(fps, "Format"));

                    // ReportProgress always returns true, so imports are never told to stop.
                    ImportManager importmanager = new ImportManager(ReportProgress);
                    foreach (var to_import in to_import_list)
                    {
                        foreach (var fp in to_import.Item1)
                        {
                            // Files are imported one at a time and ImportedMarks is read right
                            // after each success, so each batch comes from that file; a false
                            // result adds nothing.
                            var result = await importmanager.Import(fp.LocalPathFile, EnumsConsts.eDatatypes.All, null, to_import.Item2, false);
                            if (result == true)
                                _marks.AddRange(importmanager.ImportedMarks);

                        }
                    }

                    foreach (IMarkEx mark in _marks)
                    {
                        // Waypoint and route styles get Flagstyle 1 and a Garmin symbol name
                        // mapped to an internal style, while an empty symbol becomes "Default";
                        // tracks are left untouched.
                        if (mark.Datatype == EnumsConsts.eDatatypes.Waypoint || mark.Datatype == EnumsConsts.eDatatypes.Route)
                        {
                            IMarkStyle style = mark.Mark as IMarkStyle;
                            style.Flagstyle = 1;
                            if (string.IsNullOrEmpty(style.Symbol))
                                style.Symbol = "Default";
                            else
                                style.Symbol = QvxApp.StyleFactory.GarminSymbolSet.NameToMarkstyle(style.Symbol);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
            });
            return _marks;
        }

        /// <summary>
        /// Marks whose type the device lacks are dropped silently; for a device with
        /// Waypoint|Track, a list holding a route and a waypoint uploads only the converted
        /// waypoint.
        /// </summary>
        public async Task Send(List<IMarkEx> marks)
        {
            List<IMarkEx> uploadedablemarks = new List<IMarkEx>();
            // Limits are read once and applied to every conversion.
            GpsDeviceLimits _limits = this.Limits;

            foreach (IMarkEx markex in marks)
            {
                if (markex is RouteEx && Capabilities.HasFlag(Capabilities.Route))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertRoute(markex as RouteEx, _fillupRoutepoints, _limits));
                }
                else if (markex is TrackEx && Capabilities.HasFlag(Capabilities.Track))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertTrack(markex as TrackEx, _limits));
                }
                else if (markex is WaypointEx && Capabilities.HasFlag(Capabilities.Waypoint))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertWP(markex as WaypointEx, _limits));
                }
            }

            await Task.Run(
                () =>
                {
                    try
                    {
                        // Filtering can leave nothing, and in that case the exception surfaces
                        // from the awaited task instead of writing an empty file.
                        if (uploadedablemarks.Count == 0)
                            throw new Exception("Nothing to upload");

                        // The reverse of the mapping in Receive: internal style back to Garmin
                        // symbol name, applied during GPX export.
                        Func<string, string> GetGarminSymbolname = (markstylesym) => (QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToName(markstylesym));

                        // The name is built from a fixed prefix and the current time, and the same
                        // name is used for the temp file and for the device copy.
                        string filename = "Hedcet_" + HelperX.DateToString(DateTime.Now, false) + ".gpx";
                        string tempfile = Path.Combine(QvxApp.TempDir, filename);
                        // The using block closes the stream before the copy, so the file copied is
                        // complete.
                        using (FileStream w_str = File.Create(tempfile))
                            new LanraVia.Xml.GpxManager().Export(w_str, uploadedablemarks, QvxApp.NameVersion, false, GetGarminSymbolname);

                        // Copies the temp file into the device's upload folder under the same file
                        // name.
                        _fileOperations.CopyFile(tempfile, Path.Combine(_gdx.mUploadPath, filename), true, true);
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
                );

        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            // Options only concern routes; for any other selection the caller gets null and shows
            // no control.
            if (!selection.IsRoutes)
                return null;

            CheckBox chkFillupPoints = new CheckBox() { Text = AppResources.ExportFillupRwpsAsk, Checked = _fillupRoutepoints };
            // Checked is cast from a nullable bool; the new value goes to both the field and the
            // stored setting, so the current Send and later instances both see it.
            chkFillupPoints.CheckedChanged += (a, b) => { _fillupRoutepoints = (bool)chkFillupPoints.Checked; QvxApp.Settings.MarksExportParameter.GarminRouteFillUp = _fillupRoutepoints; };

            // Shows the model and the limits text so the user can see what constraints apply to
            // the export.
            StackLayout sl = StandardLayouts.VerticalMargin(new Label() { Text = "Device Type " + _gdx.mModel }, new Label() { Text = Limits.ToString() }, 0);

            GroupBox gb = new GroupBox() { Text = StandardStrings.Setting };
            gb.Content = StandardLayouts.VerticalMargin(chkFillupPoints, sl, new Size(0, 12));
            return gb;
        }

        /// <summary>
        /// Prefers the device's own XML description; a NewFiles folder alone yields a generic
        /// description with Waypoint, Track, Route, Name, Cloud and Settings and both paths set to
        /// that folder.
        /// </summary>
        void CheckGarminGPX(string drive)
        {

            // For a drive "E:\" this gives "E:\GARMIN\GarminDevice.xml".
            string file = Path.Combine(drive, "GARMIN", "GarminDevice.xml");
            if (File.Exists(file))
            {
                string xml = File.ReadAllText(file);
                _gdx = new GarminDeviceXml(xml, drive);
            }
            else
            {
                string dir = Path.Combine(drive, "GARMIN", "NewFiles");
                if (Directory.Exists(dir))
                {
                    _gdx = new GarminDeviceXml()
                    {
                        Capabilities = Capabilities.Waypoint | Capabilities.Track | Capabilities.Route | Capabilities.Name | Capabilities.Cloud | Capabilities.Settings,
                        mUploadPath = dir,
                        mDownloadPath = dir,
                        mModel = _device.Name,
                        Name = _device.Name
                    };

                }
            }
        }
        /// <summary>
        /// Passed to ImportManager; it ignores every message and always allows the import to
        /// continue.
        /// </summary>
        private bool ReportProgress(string message, eReportStatus status = eReportStatus.Success, int percent = 0)
        {
            return true;
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always throws NotImplementedException; the catch only rethrows it.
        /// </summary>
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
