using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    public class GarminFenix6 : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        IDevice _device;
        IFileOperations _fileOperations;
        private QvWpd.PortableDevice _pdDevice;
        IGpsDataProvider _gps;
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public Capabilities Capabilities { get; private set; }
        public string Info { get; set; }
        /// <summary>
        /// Source always mirrors Name, and any value written to it is ignored.
        /// </summary>
        public string Source { get => Name; set { } }
        public bool GpsOnlineActive { get; set; }
        public string StatusText { get; }

        /// <summary>
        /// This passes straight through to _gps, so it needs a detected device.
        /// </summary>
        public ViewModel DataAsTempViewmodel { get => _gps.DataAsTempViewmodel; set => _gps.DataAsTempViewmodel = value; }

        public GarminFenix6(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }

        public void Dispose()
        {

        }

        /**
         * Kind of custom implementation for finding a Garmin Fenix 6.
         * 
         * There's not a good way to get a device Manufacturer and device name using windows.
         * So let's use some hard coding
         */
        private void CheckFenix()
        {
            List<String> knownGpsnames = new List<String>();
            knownGpsnames.Add("Fenix 6");
            knownGpsnames.Add("Fenix 6 Solar");
            knownGpsnames.Add("Fenix 6s");
            PortableDeviceFolder pdRoot = _pdDevice.GetRoot();
            if (pdRoot == null) return;

            PortableDeviceObject pdObject = pdRoot.Files.FirstOrDefault();
            if (pdObject == null) return;

            String gpsname = pdObject.Name;
            if (string.IsNullOrEmpty(gpsname)) return;

            // The loop only ever tries one candidate, the name of the first object under the
            // device root. Each failed step jumps to the end and leaves Name, Limits, Capabilities
            // and _gps unset.
            foreach (var fenix in new List<String> { gpsname })
            {
                PortableDeviceFolder fenix6 = _pdDevice.FindObjects(null, fenix, 0) as PortableDeviceFolder;
                if (fenix6 == null) continue;
                // The path searched is <first root name>/Garmin/GarminDevice.xml.
                PortableDeviceFolder fenix6Main = _pdDevice.FindObjects(fenix6, "Garmin", 0) as PortableDeviceFolder;
                if (fenix6Main == null) continue;
                PortableDeviceFile garminDeviceXml = _pdDevice.FindObjects(fenix6Main, "GarminDevice.xml", 0) as PortableDeviceFile;
                if (garminDeviceXml == null) continue;
                String tempDir = System.IO.Path.GetTempPath();
                if (!_pdDevice.DownloadFile(garminDeviceXml, tempDir, null)) continue;

                // The file is read back from the temp folder under its device file name, so
                // DownloadFile must keep that name.
                GarminDeviceXml garminDevice = new GarminDeviceXml(File.ReadAllText(Path.Combine(tempDir, "GarminDevice.xml")), "");
                // File operations are rooted at the device's top folder. Every data member below
                // forwards to this _gps, so CheckCapabilities must have found the device before
                // any of them is used.
                _gps = new GarminGpx(_device, garminDevice, new MtpFileOperations(_pdDevice, fenix6));
                Capabilities = garminDevice.Capabilities;
                Name = garminDevice.Name;
                Limits = garminDevice.Limits;
                return;
            }
        }

        /// <summary>
        /// Check if this device is indeed a Garmin Fenix-6.
        /// Parse any data from the storage to populate our internal knowledge
        /// of this device.
        /// </summary>
        /// <returns>A task with the device capabilities</returns>
        public async Task<Capabilities> CheckCapabilities()
        {
            try
            {
                // Only MTP devices are probed. Any other type returns Capabilities as it was.
                if (_device.Devicetype == DeviceType.Mtp)
                {
                    try
                    {
                        _pdDevice = _device.Source as QvWpd.PortableDevice;
                        // The connection has to be open before CheckFenix can browse folders or
                        // download files.
                        _pdDevice.Connect();
                        CheckFenix();
                    }
                    catch (Exception ex)
                    {

                    }

                    finally
                    {
                        // The device is disconnected after every probe, whether it succeeds or
                        // fails.
                        _pdDevice?.Disconnect();
                    }
                }

                // Capabilities is set only by a successful CheckFenix.
                return Capabilities;
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Retrieve all points/marks created on the device
        /// </summary>
        /// <returns>A list with marks or null if none</returns>
        public async Task<List<IMarkEx>> Receive()
        {
            try
            {
                // _gps is held as IGpsDataProvider and is cast here to reach the data-provider
                // calls.
                return await ((IExternalDataProvider) _gps).Receive();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Send a point/mark to the device.
        /// </summary>
        /// <param name="marks">A list of marks to send</param>
        /// <returns>A task</returns>
        public async Task Send(List<IMarkEx> marks)
        {
            try
            {
                await ((IExternalDataProvider)_gps).Send(marks);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task Remove(IMarkEx markex)
        {
            await ((IExternalDataProvider)_gps).Remove(markex);
        }

        /// <summary>
        /// Downloads a file from the devices collection of data.
        /// </summary>
        /// <param name="file">File refernce to download</param>
        /// <param name="localpath">Location to download to</param>
        /// <returns>A task with success flag</returns>
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            try
            {
                return await ((IExternalDataProvider)_gps).Download(file, localpath);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return ((IExternalDataProvider)_gps).SendParameterControl(selection, progress);
        }
    }
}
