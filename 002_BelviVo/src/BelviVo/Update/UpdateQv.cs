/*
 * Checks a remote XML feed for a newer build that matches the current platform and the chosen Dev
 * or Release channel. It shows the result in a dialog, then downloads the installer and runs it.
 * ShowUpdate builds the UI and opens the dialog before awaiting Check, so the text fills in later.
 * The timer path runs Check first and builds the UI only when a download exists. Check runs
 * LoadUpdateInfo on a worker thread, which leaves _update as either the matched feed entry or a
 * placeholder whose Result carries a message. Setting UpdateFile after a download is what enables
 * the install button.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Files;
using LanraVia.Localization;
using static LanraVia.PlatformDependant;
using BelviVo.Settings;
using BelviVo.UI;


namespace BelviVo.Update
{
	public class UpdateQv
	{
		private bool _dirty;
		private TextArea _txtReadme;
		private Button _btnUpdate;
		private Button _btnDownload;
		private Control _ui;
		private ReportProgressControl _progress;
		/// <summary>
		/// Shared by Check, ShowInfo and both button handlers, and replaced on every Check.
		/// </summary>
		private UpdateInfoUpdateInfoApp _update;

		/// <summary>
		/// This is async void, so callers cannot await it and any failure after the first await is
		/// not returned to them.
		/// </summary>
		public async static void ShowUpdate()
		{
			UpdateQv instance = new UpdateQv();
			instance.CreateUi();
			instance.ShowUpdateDialog();
			await instance.Check();
			instance.ShowInfo();
		}
		
		private static System.Threading.Timer _timer;

		public static void StartAutoCheck()
		{
			if ((QvxApp.Settings as BelviVo.Settings.Settings).General.UpdateAutoCheck == false)
				return;
			
			// The first check comes five seconds after start, then one every seven days. Nothing
			// is scheduled when auto-check is off.
			_timer = new System.Threading.Timer(OnTimer, null, TimeSpan.FromSeconds(5), TimeSpan.FromDays(7));
		}

		private static void OnTimer(object state)
		{
			// The timer callback runs on a pool thread, so the work is marshalled to the UI
			// thread. The returned Task is not awaited.
			Eto.Forms.Application.Instance.Invoke<Task>(async () => {
				UpdateQv instance = new UpdateQv();
				// CreateUi has not run yet, so _progress is null here and LoadUpdateInfo skips its
				// progress reports.
				await instance.Check();
				if (instance._update.HasDownload == true)
				{
					instance.CreateUi();
					instance.ShowUpdateDialog();
					instance.ShowInfo();
					// Periodic checks stop only once an update has been offered. Checks that find
					// nothing keep the timer running.
					_timer.Dispose();
				}
			});
		}

		private void ShowUpdateDialog()
		{
			// The channel label appended to the message follows the UpdateCheckDevs setting.
			var message = QvLoc.Resources.Resources7.r4046 + "  " + ((QvxApp.Settings as BelviVo.Settings.Settings).General.UpdateCheckDevs ? QvLoc.Resources.Resources7.r0752 : QvLoc.Resources.Resources7.r0751);

			var txtMessageBoxEx = new BelviVo.UI.DialogEx("Update",
				message,
				_ui,
				"OK");
			txtMessageBoxEx.Size = new Eto.Drawing.Size(450, 450);
			txtMessageBoxEx.Resizable = true;
			txtMessageBoxEx.OnlyCloseButton();
			txtMessageBoxEx.AbortButton.Text = LanraVia.Localization.AppResources.CloseButton;
			txtMessageBoxEx.Closed += (sender, args) =>
			{
                
			};

			// This is not awaited, so ShowUpdate goes on to Check while the dialog is still open.
			txtMessageBoxEx.ShowModalAsync();

		}

		
		private void CreateUi()
		{
			_txtReadme = new TextArea() { ReadOnly = true };
			_txtReadme.BackgroundColor = SystemColors.Control;

			// Starts disabled. ShowInfo enables it only when the feed entry has a download URL.
			_btnDownload = new Button() { Text = AppResources.DownloadUpdateButton, Enabled = false };
			_btnDownload.Click += BtnDownload_Click;

			// Starts disabled. UpdateButtons enables it only after UpdateFile is set.
			_btnUpdate = new Button() { Text = AppResources.InstallUpdateButton, Enabled = false };
			_btnUpdate.Click += BtnUpdate_Click;

			_progress = new ReportProgressControl(true,true);

			var t = new TableLayout
			{
				Padding = 6, Spacing = new Eto.Drawing.Size(6, 6),

			};

			t.Rows.Add(new TableRow(_txtReadme) { ScaleHeight = true });
			t.Rows.Add(
				StandardLayouts.CenterVertical(_btnDownload, _btnUpdate, null));
			t.Rows.Add(_progress);

			_ui = t;
		}

		private async void BtnDownload_Click(object sender, EventArgs e)
		{
			try
			{
				_btnDownload.Enabled = false;
				_btnUpdate.Enabled = false;

				// The local name is the last path segment of the download URL, so a Download
				// ending in Setup.exe saves to Setup.exe inside DownloadsDir.
				var file = Path.Combine(QvxApp.DownloadsDir, Path.GetFileName(_update.Download));

				// An existing file counts as complete when its size equals the advertised
				// Filesize. The uint goes through ulong to long for the comparison.
				if (System.IO.File.Exists(file) && QvxApp.FileOperations.GetSize(file) == (long)(ulong)_update.Filesize)
				{
					// Declining the overwrite reuses the existing file. The finally block still
					// runs and enables install for it.
					if (Helper.MessageBoxShowYesNo(string.Format(LanraVia.Localization.AppResources.MessageExistsOverwrite, file), null, MessageBoxDefaultButton.OK) == false)
					{
						_update.UpdateFile = file;
						return;
					}
				}

				// A refused version returns without touching UpdateFile. The finally block still
				// re-enables the download button.
				if (!Wj.VersionCheck.IsAllowed(_update.Version))
					return;

				await Task.Run(async () =>
				{
					if (_progress != null)
						_progress.ReportProgress("Downloading", eReportStatus.Processing, 0);

					// File.Create truncates any existing file. A failed download clears
					// UpdateFile, so install stays disabled.
					using (var fileStream = System.IO.File.Create(file))
					{
						if (await HelperWeb.DownloadFile(_update.Download,
							fileStream,
							new ReportProgressDelegate(_progress.ReportProgress), false))
							_update.UpdateFile = file;
						else
							_update.UpdateFile = "";
					}
				});
			}
			catch (Exception ex)
			{
				Helper.Message(HelperX.CreateExeptionMessage(ex), MessageBoxType.Information);
			}
			finally
			{
				// This runs on every path out of the handler, including early returns and
				// exceptions, and always on the UI thread.
				Application.Instance.Invoke(UpdateButtons);
			}
		}

		private void BtnUpdate_Click(object sender, EventArgs e)
		{
			// Answering no leaves the app running and nothing is started.
			if (Helper.MessageBoxShowYesNo(LanraVia.Localization.AppResources.UpdateEndAndInstall, null, MessageBoxDefaultButton.OK) == false)
			{
				return;
			}

			Helper.RunProcess(_update.UpdateFile);
			// The main window closes right after the installer process starts.
			QvxApp.CloseMainWindow(true);
		}

		private async Task Check()
		{
			// Cleared so that a stale entry from an earlier check is never shown.
			_update = null;
			await Task.Run(() => LoadUpdateInfo());
		}

		private void ShowInfo()
		{
			if (_update.HasDownload)
			{
				// German comment text is used when the resource language is "de", otherwise
				// English. Date, URL, size and the release notes stored in Result follow it.
				_txtReadme.Text = (LanraVia.Localization.AppResources.ResourceLanguage == "de" ? _update.Comment_de : _update.Comment_en) +
								  Environment.NewLine + _update.Date + "  " + _update.Download + Environment.NewLine +
								  "Size:" + LanraVia.Geo.Units.FormatSizeMem(_update.Filesize) + Environment.NewLine +
								  _update.Result;
				_txtReadme.CaretIndex = 0;
				_btnDownload.Enabled = true;
			}
			else
			{
				_txtReadme.Text = _update.Result;
				_btnDownload.Enabled = false;
			}

			// A fresh _update never has UpdateFile set, so install is disabled after each check.
			_btnUpdate.Enabled = false;
		}

		private async Task LoadUpdateInfo()
		{
			try
			{
				if (_progress!=null)
					_progress.ReportProgress("Getting info", eReportStatus.Processing, 0);
				// The release-notes URL is read here but fetched only when the feed offers a newer
				// version.
				var url = (QvxApp.OemConfig as Wj.g77).UpdateTxt;

				var result = await HelperWeb.DownloadAsyncResult((QvxApp.OemConfig as Wj.g77).UpdateXml);
				// Failed downloads become exceptions, and the catch turns them into a placeholder
				// whose Result holds the message.
				if (!result.IsOk) throw new Exception(result.ErrorMessage);

				Exception exception;
				var q = HelperX.DeserialiseXmlString<UpdateInfo>(result.ResultAsString,
					out exception);
				if ((QvxApp.Settings as BelviVo.Settings.Settings).General.UpdateCheckDevs)
				{
					// Matching is by substring and exact platform string, and only the first hit
					// is used. For example, a Name of "AppDev" on the current OS_Platform matches
					// the Dev channel.
					_update = q.Apps.FirstOrDefault(a =>
						a.Name.Contains("Dev") && a.Platform == OS_Platform.ToString());
				}
				else
				{
					_update = q.Apps.FirstOrDefault(a =>
						a.Name.Contains("Release") && a.Platform == OS_Platform.ToString());
				}

				if (_update == null)
				{
					_update = new UpdateInfoUpdateInfoApp { Result = "No update found" };
					return;
				}

				var version = HelperAssemblies.QvxAssemblyVersion;
				if (version >= _update.Version)
				{
					_update.Result = QvLoc.Resources.Resources7.r4043 + " " + version.ToString();
					_update.Download = "";
					return;
				}

				var text = await HelperWeb.DownloadAsyncResult(url);
				if (!text.IsOk) throw new Exception(text.ErrorMessage);

				// Result carries the release notes, which ShowInfo appends after the size line.
				_update.Result = text.ResultAsString;
			}
			catch (Exception ex)
			{
				_update = new UpdateInfoUpdateInfoApp { Result = HelperX.CreateExeptionMessage(ex) };
			}
			finally
			{
				// Resets progress whether loading succeeded or failed.
				if (_progress != null)
					_progress.ReportProgress("", eReportStatus.Ready, 0);
			}
		}

		private void UpdateButtons()
		{
			_btnDownload.Enabled = true;
			// Install is enabled only once a download or a reused file has set UpdateFile.
			_btnUpdate.Enabled = (_update.HasUpdate == true);
			if (!_update.HasUpdate) return;

			_progress.ReportProgress(LanraVia.Localization.AppResources.UpdateReadyToInstall, eReportStatus.Ready, 0);
		}
		
		#region SubClasses
		/// <summary>
		/// Root of the update feed. The Apps array is read from UpdateInfoApp elements.
		/// </summary>
		[XmlType(AnonymousType = true)]
		[XmlRoot(Namespace = "", IsNullable = false)]
		public class UpdateInfo
		{

			private UpdateInfoUpdateInfoApp[] appsField;

			[XmlArrayItem("UpdateInfoApp", IsNullable = false)]
			public UpdateInfoUpdateInfoApp[] Apps
			{
				get
				{
					return this.appsField;
				}
				set
				{
					this.appsField = value;
				}
			}
		}

		[XmlType(AnonymousType = true)]
		public class UpdateInfoUpdateInfoApp
		{
			
			/// <summary>
			/// Result and UpdateFile are set by this class rather than by the check logic reading
			/// them from the feed. Result holds the text shown to the user, and UpdateFile holds
			/// the local installer path.
			/// </summary>
			private string _result;
			private string _updateFile;

			public string Result
			{
				get { return this._result; }
				set { this._result = value; }
			}

			/// <summary>
			/// True whenever a download URL is present. LoadUpdateInfo clears it for builds that
			/// are not newer.
			/// </summary>
			public bool HasDownload
			{
				get { return !String.IsNullOrEmpty(Download); }
			}
			private string platformField;

			private string nameField;

			private System.DateTime dateField;

			private byte majorField;

			private byte minorField;

			private byte buildField;

			private byte revisionField;

			private string comment_deField;
			private string comment_enField;

			/// <summary>
			/// Compared against the local file size to decide whether an existing download can be
			/// reused.
			/// </summary>
			private uint filesizeField;

			private string downloadField;

			public string UpdateFile
			{
				get { return _updateFile; }
				set { _updateFile = value; }
			}

			public bool HasUpdate
			{
				get { return !String.IsNullOrEmpty(UpdateFile); }
			}

			public string Platform
			{
				get
				{
					return this.platformField;
				}
				set
				{
					this.platformField = value;
				}
			}

			public string Name
			{
				get
				{
					return this.nameField;
				}
				set
				{
					this.nameField = value;
				}
			}

			public System.DateTime Date
			{
				get
				{
					return this.dateField;
				}
				set
				{
					this.dateField = value;
				}
			}

			public byte Major
			{
				get
				{
					return this.majorField;
				}
				set
				{
					this.majorField = value;
				}
			}

			public byte Minor
			{
				get
				{
					return this.minorField;
				}
				set
				{
					this.minorField = value;
				}
			}

			public byte Build
			{
				get
				{
					return this.buildField;
				}
				set
				{
					this.buildField = value;
				}
			}

			public byte Revision
			{
				get
				{
					return this.revisionField;
				}
				set
				{
					this.revisionField = value;
				}
			}

			public string Comment_de
			{
				get
				{
					return this.comment_deField;
				}
				set
				{
					this.comment_deField = value;
				}
			}

			public string Comment_en
			{
				get
				{
					return this.comment_enField;
				}
				set
				{
					this.comment_enField = value;
				}
			}

			public uint Filesize
			{
				get
				{
					return this.filesizeField;
				}
				set
				{
					this.filesizeField = value;
				}
			}

			public string Download
			{
				get
				{
					return this.downloadField;
				}
				set
				{
					this.downloadField = value;
				}
			}

			/// <summary>
			/// Built from four byte parts, so each is 0 to 255. For example, Major 2, Minor 1,
			/// Build 0, Revision 7 gives 2.1.0.7.
			/// </summary>
			public Version Version
			{
				get
				{
					return new Version(Major, Minor, Build, Revision);
				}
			}
		}
		#endregion
	}
}
