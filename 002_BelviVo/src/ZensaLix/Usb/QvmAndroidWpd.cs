/*
 * Presents a portable (WPD) device attached over USB as a source of database files that can be
 * listed, downloaded and deleted. CheckCapabilities must run first: it connects, finds a top-level
 * folder, then a child folder named "areacollector", and stores that folder in _rootFolderDbs
 * while setting Capabilities and Name. Receive, Remove and Download each connect, query inside
 * that stored folder, and disconnect in a finally block. Name, set during the probe, is later
 * stamped on every mark that CreateMarkEx builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Newtonsoft.Json.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using BelviVo;
using QvWpd;
using Task = System.Threading.Tasks.Task;

namespace ZensaLix.Usb
{
    public class QvmAndroidWpd : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        private IDevice _device;
        private IFileOperations _fileOperations;

        // QVM
        private PortableDeviceFolder _rootFolderDbs;

        /// <summary>
        /// Receive and Remove re-read this from _device.Source, but Download uses whatever value an
        /// earlier call left here.
        /// </summary>
        private QvWpd.PortableDevice _pdDevice;

        public QvmAndroidWpd(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }

        public void Dispose()
        {
        }

        public async Task<Capabilities> CheckCapabilities()
        {
            try
            {
                // Only Windows8-type devices are probed; any other type returns Capabilities
                // unchanged, which is the enum default unless an earlier probe set it.
                if (_device.Devicetype == DeviceType.Windows8)
                {
                    _pdDevice = _device.Source as QvWpd.PortableDevice;
                    try
                    {
                        // A failure while connecting or probing is caught here, so the method
                        // still returns whatever Capabilities held at that point.
                        _pdDevice.Connect();
                        CheckQvmA();
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        // The null-conditional guards against the cast on the line above yielding
                        // null when Source is not a PortableDevice.
                        _pdDevice?.Disconnect();
                    }
                }

                return Capabilities;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void CheckQvmA()
        {
            // If this first lookup does not return a folder, nothing is stored and Capabilities
            // stays as it was.
            var qvmDb = _pdDevice.FindObjects(null, "", 1) as PortableDeviceFolder;

            if (qvmDb == null)
            {
                return;
            }

            // The result is kept for Receive, Remove and Download, which all search only inside
            // this folder.
            _rootFolderDbs = _pdDevice.FindObjects(qvmDb, "areacollector", 0) as PortableDeviceFolder;

            if (_rootFolderDbs != null)
            {
                var count = _rootFolderDbs.Files.Count;
                // Capabilities and Name are set only when the "areacollector" folder was found.
                Capabilities =
                    LanraVia.Db.Capabilities.QvxFileBrowser | LanraVia.Db.Capabilities.CanDownload;
                
                Name = "QVM AndroidWPD Device - " + _pdDevice.FriendlyName;
            }
        }

        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;
        public Capabilities Capabilities { get; private set; }
        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public string Info { get; set; }
        /// <summary>
        /// The getter reads the underlying device's name; the setter discards any value.
        /// </summary>
        public string Source { get => (string)_device.Name; set { } }
        public ViewModel DataAsTempViewmodel { get; set; }
        public bool GpsOnlineActive { get; set; }
        public string StatusText { get; }

        public async Task<List<IMarkEx>> Receive()
        {
            try
            {
                var ret = new List<IMarkEx>();
                _pdDevice = _device.Source as QvWpd.PortableDevice;

                try
                {
                    _pdDevice.Connect();
                    // The cached listing is cleared before re-querying, so entries from an earlier
                    // Receive are not kept.
                    if (_rootFolderDbs.Files != null)
                        _rootFolderDbs.Files.Clear();
                    _pdDevice.FindObjects(_rootFolderDbs, null, 0);
                    // Only files ending in ".qvdb" (case-insensitive) become marks; for example
                    // "Area.QVDB" is kept and "notes.txt" is skipped.
                    ret = _rootFolderDbs.Files.Where(f => f.Filename.EndsWithCaseInvariant(".qvdb")).Select((f)=>
                        new FileProperties(null, f.Filename, f.DateTime, (long)f.SizeBytes, false)).Select(this.CreateMarkEx)
                        .ToList();
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    // Disconnect runs even when the listing throws.
                    _pdDevice.Disconnect();
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task Send(List<IMarkEx> marks)
        {
            Helper.Todo(GetType() + " Send feature to usb not implemented, does it make sense?");
        }

        public async Task Remove(IMarkEx markex)
        {
            try
            {
                _pdDevice = _device.Source as QvWpd.PortableDevice;

                try
                {
                    _pdDevice.Connect();
                    // The mark is expected to wrap a FileItem; the device file is found by its
                    // name and deleted only if the lookup returns a file.
                    var fileItem = markex.Mark as FileItem;
                    var pdo = _pdDevice.FindObjects(_rootFolderDbs, fileItem.Properties.Name, 0) as PortableDeviceFile;
                    if (pdo != null)
                        _pdDevice.DeleteFile(pdo);
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    _pdDevice.Disconnect();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> Download(FileProperties file, string localpath)
        {
            try
            {
                // For localpath "C:\tmp" and name "a.qvdb" this gives "C:\tmp\a.qvdb";
                // DownloadFile receives only the directory, and this combined path is what
                // SetDownloaded records.
                var tmpPath = Path.Combine(localpath, file.Name);

                try
                {
                    _pdDevice.Connect();
                    var portable = (PortableDeviceObject)_pdDevice.FindObjects(_rootFolderDbs, file.Name, 0);
                    _pdDevice.DownloadFile(portable, localpath, null);
                    file.SetDownloaded(tmpPath);
                    return true;
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    _pdDevice.Disconnect();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        /// <summary>
        /// Each mark is a FileItem owned by this provider, tagged with the current Name, and
        /// wrapped in a FileEx.
        /// </summary>
        IMarkEx CreateMarkEx(FileProperties f) { var fileItem1 = new FileItem(f, this); fileItem1.Source = Name; return new FileEx(fileItem1, null, null); }
    }
}
