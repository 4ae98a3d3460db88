/*
 * Uploads marks to a portable device through Windows Portable Devices by exporting each one to a
 * temporary file and copying the files into a recognized root folder on the device.
 * CheckCapabilities must run first: it connects, looks for one of two known folder names, records
 * the portable device, the folder, the device name and the PointIn capability, and then
 * disconnects. Send depends on the device and folder stored by that check. It reads the export
 * format from the shared settings, which SendParameterControl lets the user change. Live position,
 * removal and download throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using LanraVia.Export;
using BelviVo;
using BelviVo.Export;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

namespace ZensaLix.Usb
    {
    /// <summary>
    /// TomTomWpd is an IGpsDataProvider that exchanges marks
    /// with a GPS via USB (Windows Portable Device Driver)
    /// </summary>
    public class TomTomWpd:IGpsDataProvider, IExternalDataProvider, IDisposable
        {
        #region IGpsDataProvider members
        #region Events
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        #endregion Events


        #region State
        /// <summary>
        /// Defines what the device can do
        /// </summary>
       
        public Capabilities Capabilities { get; private set; }

        private LanraVia.Gps.IDevice _device;
        private LanraVia.Files.IFileOperations _fileOperations;
        /// <summary>
        /// Assigned only in CheckCapabilities, as is _rootFolder in CheckTomTom, so Send needs a
        /// prior successful capability check.
        /// </summary>
        private QvWpd.PortableDevice _pdDevice;
        private QvWpd.PortableDeviceFolder _rootFolder;


        public string Name { get; set; }

        /// <summary>
        /// Defines limits to marks that can be sent
        /// </summary>
        public GpsDeviceLimits Limits { get; set; }

        /// <summary>
        /// More info on the GPS
        /// </summary>
        public string Info { get; set; }

        public LanraVia.Db.ViewModel DataAsTempViewmodel { get; set; }

        /// <summary>
        /// Both accessors throw, so this provider offers no live position stream.
        /// </summary>
        public bool GpsOnlineActive
            {
            get
                {
                throw new NotSupportedException();
                }
            set
                {
                throw new NotSupportedException();
                }
            }

        public string StatusText
            {
            get
                {
                throw new NotSupportedException();
                }
            }
        #endregion State

        /// <summary>
        /// The setter discards assignments, so the value always comes from the wrapped device's
        /// name.
        /// </summary>
        public string Source { get => _device.Name; set {} }


        #region Data trafic
        /// <summary>
        /// Get the next marks from the GPS
        /// </summary>
        /// <returns></returns>
        public async Task<List<IMarkEx>> Receive()
            {
            List<IMarkEx> marks = new List<IMarkEx>();
            await Task.Run(new Func<Task>(async delegate
            {
            }));
            var text = this.GetType().ToString() + Wj.SJ0.Q903(174588);
            BelviVo.Helper.Todo(text);
            return marks;
            }

        /// <summary>
        /// Send new marks/routes, to the GPS
        /// </summary>
        /// <param name="marks"></param>
        /// <returns></returns>
        public async Task Send(List<IMarkEx> marks)
            {
            // Write a marks list to a temporary file
            // Upload the file to GPS
            LanraVia.Export.MarksExportParameter marksExportParameter = new LanraVia.Export.MarksExportParameter
            {
                Format = ((BelviVo.Settings.Settings)QvxApp.Settings).MarksExportParameter.TomTomSendFormat,
                TomTomReducePoints = true
            };

            // The exporter is built once from marksExportParameter. The loop below reassigns File
            // on this same object for each mark rather than on a copy.
            IDbExportDestination filer = DbExportWorker.From(marksExportParameter, null);
            List<string> textlist = new List<string>();
            foreach (IMarkEx markEx in marks)
            {
            // Each mark gets its own Selection, and its ToString value forms the temporary file
            // name under QvxApp.TempDir.
            Selection selection = new Selection(markEx);
            marksExportParameter.File = System.IO.Path.Combine(QvxApp.TempDir, selection.ToString());
            // The raw temp path goes through GetFilenameByFilterAndPathOrDefault with the
            // exporter's dialog purpose, and the returned name is the one recorded for upload.
            marksExportParameter.File = SaveFileDialogEx.GetFilenameByFilterAndPathOrDefault(marksExportParameter.File, filer.FileDialogPurpose);
            await filer.Export(selection);
            textlist.Add(marksExportParameter.File);
            }
            // All exported files go to the root folder in a single call after the loop. With an
            // empty marks list this passes an empty list.
            WpdHelper.Send(_pdDevice, _rootFolder.Id, textlist, true);
            }

        public Task Remove(IMarkEx markex)
            {
            throw new NotSupportedException();
            }
        #endregion Data traffic

        public Task<bool> Download(FileProperties file, string localpath)
            {
            throw new NotSupportedException();
            }
		#endregion IGpsDataProvider members

        /// <summary>
        /// Only stores its collaborators and does not connect. Capabilities keeps its default value
        /// until CheckCapabilities finds a matching folder.
        /// </summary>
        public TomTomWpd(IDevice device, IFileOperations fileoperations)
            {
            this._device = device;
            this._fileOperations = fileoperations;
            }

        public void Dispose()
            {
            }

        /// <summary>
        /// Probes only devices of type TomTomz whose name contains a fixed text. Any other device
        /// returns the current Capabilities unchanged, and no connection is made.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
            {
            if (_device.Devicetype == LanraVia.Gps.DeviceType.TomTomz && _device.Name.ContainsCaseInvariant(Wj.SJ0.Q903(174572)))
                {
                try
                    {
                    try
                        {
                        // The cast yields null when Source is not a PortableDevice; the exception
                        // from Connect is then swallowed by the empty catch, and Disconnect in
                        // finally is skipped.
                        _pdDevice = _device.Source as QvWpd.PortableDevice;
                        _pdDevice.Connect();
                        CheckTomTom();
                        }
                    catch (Exception)
                        {
                        }
                    }
                finally
                    {
                    // Runs whether or not the folder search succeeded, so the device is left
                    // disconnected after every check.
                    _pdDevice?.Disconnect();
                    }
                }
            return Capabilities;
            }

        /// <summary>
        /// Tries the two folder names in order, and the first one found wins. If neither is found,
        /// _rootFolder stays null and Capabilities and Name keep their earlier values.
        /// </summary>
        void CheckTomTom()
            {
            foreach (string text in new List<string> { Wj.SJ0.Q903(12234), Wj.SJ0.Q903(12272) })
                {
                // The as cast turns a found object that is not a folder into null, so it counts as
                // no match and the next name is tried.
                _rootFolder = _pdDevice.FindObjects(null, text, 0) as PortableDeviceFolder;
                if (_rootFolder != null)
                    {
                    Capabilities = Capabilities.PointIn;
                    Name = _pdDevice.FriendlyName;
                    return;
                    }
                }
            }

        /// <summary>
        /// Returns a vertically padded picker limited to GPX and OV2. Its choice is written
        /// straight into the shared settings that Send reads when exporting.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
            {
            OptionPicker<MarksExportFormat> optionPicker = new BelviVo.UI.OptionPicker<MarksExportFormat>(Wj.SJ0.Q903(12612));

            optionPicker.Values = new List<MarksExportFormat> { MarksExportFormat.Gpx, MarksExportFormat.TomTomOv2 };
            // The handler stores optionPicker.SelectedItem rather than the value argument it
            // receives.
            optionPicker.OnNewValue += delegate (MarksExportFormat value)
            {
			((BelviVo.Settings.Settings)QvxApp.Settings).MarksExportParameter.TomTomSendFormat = optionPicker.SelectedItem;
			};
            // Seeded from the stored setting, so the picker opens on the last format chosen.
            optionPicker.SelectedItem = ((BelviVo.Settings.Settings)BelviVo.QvxApp.Settings).MarksExportParameter.TomTomSendFormat;
            return BelviVo.UI.StandardLayouts.VerticalMargin(optionPicker);
            }
        }
    }
