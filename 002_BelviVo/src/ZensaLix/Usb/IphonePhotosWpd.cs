/*
 * Exposes the photo folders of a portable device as a data provider that can receive photos as
 * marks and send exported marks back. CheckCapabilities filters by device type and name, briefly
 * connects, and looks for a storage root holding a DCIM folder. On success it sets Capabilities to
 * CanReceive and keeps both folders in fields. Receive and Send later rely on those folders, so
 * CheckCapabilities must succeed first. Receive lists the files in each DCIM subfolder as photos
 * and caches the resulting marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Gps;
using LanraVia.Files;

namespace ZensaLix.Usb
{
	public class IphonePhotosWpd : IGpsDataProvider, IExternalDataProvider, IDisposable
	{
		private LanraVia.Gps.IDevice _device;
		private LanraVia.Files.IFileOperations _fileOperations;
		private QvWpd.PortableDeviceFolder _rootFolder;
		private QvWpd.PortableDeviceFolder _dcimFolder;
		private QvWpd.PortableDevice _pdDevice;
		public event LanraVia.Gps.GpsStatusChangedDelegate OnGpsStatusChanged;
		public event LanraVia.Gps.GpsLocationChangedDelegate OnGpsLocationChanged;
		public event LanraVia.Gps.GpsRawDataDelegate OnRawData;

		public IphonePhotosWpd(LanraVia.Gps.IDevice device, IFileOperations fileoperations)
		{
			_device = device;
			_fileOperations = fileoperations;
		}

		public void Dispose()
		{
		}

		public async Task<LanraVia.Db.Capabilities> CheckCapabilities()
		{
			// A device failing either test returns the default Capabilities, and the device and
			// folder fields stay unset.
			if (_device.Devicetype != LanraVia.Gps.DeviceType.Iphone || !_device.Name.ContainsCaseInvariant("Apple Inc. iPhone")) return Capabilities;
			try
			{
				// If Source is not a PortableDevice, the cast yields null and Connect throws; the
				// catch swallows that, and the null-conditional in finally skips Disconnect.
				_pdDevice = _device.Source as QvWpd.PortableDevice;
				_pdDevice.Connect();
				CheckIphone();
			}
			catch (Exception)
			{
			}
			finally
			{
				_pdDevice?.Disconnect();
			}
			return Capabilities;
		}

		private void CheckIphone()
		{
			try
			{
				string root = null;
				// The names are tried in order, and the first one that has both a root and a DCIM
				// folder wins; if none qualifies, Capabilities and Name keep their prior values.
				foreach (string s in new System.Collections.Generic.List<string> { "Internal Storage", "Primärer Speicher" })
				{
					root = s;
					_rootFolder = _pdDevice.FindObjects(null, root, 0) as QvWpd.PortableDeviceFolder;
					if (_rootFolder == null) continue;
					_dcimFolder = _pdDevice.FindObjects(_rootFolder, "DCIM", 0) as QvWpd.PortableDeviceFolder;
					if (_dcimFolder == null) continue;
					Capabilities = LanraVia.Db.Capabilities.CanReceive;
					Name = _pdDevice.FriendlyName;
					return;
				}
			}
			catch (Exception)
			{
			}
		}

		public LanraVia.Db.Capabilities Capabilities { get; private set; }
		public string Name { get; set; }
		public GpsDeviceLimits Limits { get; set; }
		public string Info { get; set; }
		public string Source { get => _device.Name; set { } }
		public LanraVia.Db.ViewModel DataAsTempViewmodel { get; set; }
		/// <summary>
		/// The GPS members are not supported here.
		/// </summary>
		public bool GpsOnlineActive { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string StatusText => throw new NotSupportedException();

		/// <summary>
		/// Cached result of Receive; null means the device has not yet been read successfully.
		/// </summary>
		private List<LanraVia.Db.IMarkEx> _marks;

		#region Receive/Send
		public async Task<List<IMarkEx>> Receive()
		{
			// Only the first successful call reads the device, so later calls return the same list
			// even if photos change.
			if (_marks == null)
			{
				var table = new List<Photo>();
				await Task.Run(async () =>
				{
					try
					{
						_pdDevice.Connect();
						// Files is cleared before FindObjects repopulates it, so a repeated read
						// rebuilds the listing.
						_dcimFolder.Files.Clear();
						_pdDevice.FindObjects(_dcimFolder, null, 0);
						foreach (PortableDeviceFolder aFolder in _dcimFolder.Files)
						{
							aFolder.Files.Clear();
							_pdDevice.FindObjects(aFolder, null, 0);
							foreach (PortableDeviceFile file in aFolder.Files)
							{
								DateTime d = file.DateTime;
								// Name is the subfolder and file name joined by the platform
								// separator, such as folder\file.jpg, and the timestamp is stored
								// as UTC.
								var p1 = new Photo
								{
									Name = aFolder.Name + System.IO.Path.DirectorySeparatorChar + file.Filename,
									Datetime = d.ToUniversalTime(),
									SizeBytes = (long)file.SizeBytes,
									DeviceSource = file
								};
								table.Add(p1);
							}
						}
					}
					finally
					{
						// The device is disconnected even when listing throws; the exception
						// leaves _marks null, so the next call retries.
						_pdDevice.Disconnect();
					}
				});
				_marks = table.Select(p => LanraVia.Db.DbHelper.NewMarkEx(p, null, null, null)).ToList();
			}
			return _marks;
		}

		#endregion

		public async Task Send(List<IMarkEx> marks)
		{
			var exportParameter = new MarksExportParameter
			{
				Format = BelviVo.QvxApp.Settings.MarksExportParameter.TomTomSendFormat,
				TomTomReducePoints = true
			};
			var optionsprovider = BelviVo.Export.DbExportWorker.From(exportParameter, null, null);
			var files = new List<string>();
			// Each mark is exported to its own temp file, named from its selection and adjusted to
			// the export format's file filter; all the files are then sent in one call to the root
			// folder.
			foreach (var markex in marks)
			{
				var selection = new Selection(markex);
				exportParameter.File = System.IO.Path.Combine(BelviVo.QvxApp.TempDir, selection.ToString());
				exportParameter.File = BelviVo.UI.Xplorer.Dialogs.SaveFileDialogEx.GetFilenameByFilterAndPathOrDefault(exportParameter.File, optionsprovider.FileDialogPurpose);
				await optionsprovider.Export(selection, null);
				files.Add(exportParameter.File);
			}
			WpdHelper.Send(_pdDevice, _rootFolder.Id, files, true);
		}

		public Task Remove(IMarkEx markex)
		{
			// Removing, downloading and send-parameter controls are not supported for this
			// provider.
			throw new NotSupportedException();
		}

		public Task<bool> Download(FileProperties file, string localpath)
		{
			throw new NotSupportedException();
		}

		public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
		{
			throw new NotSupportedException();
		}
	}
}
