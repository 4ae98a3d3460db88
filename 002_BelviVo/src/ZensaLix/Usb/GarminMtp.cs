/*
 * Wraps a portable (MTP) device as a GPS data provider. For Zumo-type devices, CheckCapabilities
 * connects, reads GarminDevice.xml from a Garmin folder under the device's first root entry, and
 * builds a GarminGpx provider over an MtpFileOperations view of that root. Capabilities, Name and
 * Limits are copied from the parsed XML. Receive, Send, Remove, Download, SendParameterControl and
 * DataAsTempViewmodel all forward to that inner provider without a null check, so
 * CheckCapabilities must succeed first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using QvWpd;

namespace ZensaLix.Usb
{
    public class GarminMtp : IGpsDataProvider
    {
        private IDevice _device;
        private IFileOperations _fileOperations;
        QvWpd.PortableDevice _pdDevice;
        IGpsDataProvider _gps;

        public GarminMtp(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }

        public void Dispose()
        {
        }

        public async Task<Capabilities> CheckCapabilities()
        {
            // Other device types skip probing and return Capabilities as it already stands.
            if (_device.Devicetype == DeviceType.Zumo)
            {
                try
                {
                    // Every exception from the cast, connect or probe is swallowed, so a failure
                    // just leaves Capabilities, Name and Limits unchanged.
                    try
                    {
                        _pdDevice = _device.Source as QvWpd.PortableDevice;
                        _pdDevice.Connect();
                        CheckZumo();
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    // Runs even when CheckZumo or Connect throws, so the device is never left
                    // connected; if Source is not a PortableDevice, _pdDevice is null here and
                    // Disconnect is skipped.
                    _pdDevice?.Disconnect();
                }
            }
            return Capabilities;
        }

        private void CheckZumo()
        {
            string downloads = null;
            // The name of the first entry from GetRoot is used as the storage folder to search; if
            // there are no entries, the probe stops.
            var result = _pdDevice?.GetRoot();
            if (result!=null && result.Files.FirstOrDefault()!=null)
            {
                downloads = result.Files.FirstOrDefault().Name;
            }

            if (string.IsNullOrEmpty(downloads))
            {
                return;
            }

            // Each lookup result is cast with as, so a missing object or one of the wrong kind
            // becomes null and ends the probe quietly.
            var root= _pdDevice.FindObjects(null, downloads, 0) as PortableDeviceFolder;
            if (root != null)
            {
                var garmin = _pdDevice.FindObjects(root, "Garmin", 0) as PortableDeviceFolder;
                if (garmin != null)
                {
                    var devxml = _pdDevice.FindObjects(garmin, "GarminDevice.xml",0) as PortableDeviceFile;
                    if (devxml != null)
                    {
                        if (_pdDevice.DownloadFile(devxml, Path.GetTempPath(), null))
                        {
                            // The XML is read back from the temp folder under the same fixed file
                            // name it was downloaded as.
                            var xml = new GarminDeviceXml(File.ReadAllText(Path.Combine(Path.GetTempPath(), "GarminDevice.xml")), "");
                            // The file operations are rooted at the storage folder, not the Garmin
                            // folder, so the inner provider works relative to the device storage.
                            _gps = new GarminGpx(_device, xml, new MtpFileOperations(_pdDevice, root));
                            Capabilities = xml.Capabilities;
                            Name = xml.Name;
                            Limits = xml.Limits;
                        }
                    }
                }
            }
        }

        #region IGpsDataProvider

        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public Capabilities Capabilities { get; private set; }
        public string Info { get; set; }
        /// <summary>
        /// Source mirrors Name, and assignments to it are discarded.
        /// </summary>
        public string Source { get => Name; set { } }
        public bool GpsOnlineActive { get; set; }
        public string StatusText { get; }
        /// <summary>
        /// If probing never created the inner provider, getting or setting this throws a
        /// NullReferenceException.
        /// </summary>
        public ViewModel DataAsTempViewmodel { get=>_gps.DataAsTempViewmodel; set=> _gps.DataAsTempViewmodel = value; }

        public async Task<List<IMarkEx>> Receive()
        {
            return await _gps.Receive();
        }

        public async Task Send(List<IMarkEx> marks)
        {
            await _gps.Send(marks);
        }

        public async Task Remove(IMarkEx markex)
        {
            await _gps.Remove(markex);
        }

        public async Task<bool> Download(FileProperties file, string localpath)
        {
            return await _gps.Download(file, localpath);
        }

        #endregion IGpsDataProvider

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return _gps.SendParameterControl(selection, progress);
        }
    }
}
