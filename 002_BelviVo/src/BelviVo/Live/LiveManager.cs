/*
 * Drives live location sharing in both directions. For outgoing sharing, SetShareLocation stores
 * the latest coordinate and UpdateShare keeps a thread-pool timer whose tick uploads that
 * coordinate through the Azure client. After a successful upload the coordinate is cleared, so the
 * same point is not sent again. For incoming sharing, UpdateSharedMarker adds waypoints to a list
 * and starts a poll timer, and each tick downloads every listed waypoint in turn and refreshes the
 * ones that changed on the UI thread. RemoveSharedMarkers drops entries from the list and stops
 * polling once the list is empty.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Live;
using LanraVia.Live.Azure;
using BelviVo;
using BelviVo.Live;
using BelviVo.Native;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Dialogs;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Localization;
using Wj;

namespace BelviVo.Live
{
	public partial class LiveManager
	{
		public StatusButtonEx ShareDialogCommand;
		public StatusButtonEx SharedDialogCommand;

		public LiveManager()
		{
			SharedDialogCommand = new StatusButtonEx((a, b) => SharedDialogCommand_Execute(a, b))
			{
				Text=AppResources.TextShared,
				ToolTip = AppResources.TextShared,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(134332), 0, 2),
				Allowed = Qjd.Live
			};
			ShareDialogCommand = new StatusButtonEx((a, b) => ShareDialogCommand_Execute(a, b))
			{
				Text = AppResources.TextShare,
				ToolTip = AppResources.TextShare,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(134316), 0, 2),
				Allowed = Qjd.Live
			};
		}


		private void ShareDialogCommand_Execute(object sender, EventArgs e)
		{
			ShareControl.EH4();
		}

		private void SharedDialogCommand_Execute(object sender, EventArgs e)
		{
			SharedControl.UHg();
		}

		private AzureRestClient _azure;

		public AzureRestClient ShareClient
		{
			get
			{
				// The client is created on first access and then reused for every later upload.
				if (_azure == null) _azure = new AzureRestClient();
				return _azure;
			}
		}

		#region ShareMyPosition
		private System.Threading.Timer _shareTimer;
		private int _shareTimerIntervall;
		private Coordinate _location;
		public void SetShareLocation(Coordinate location)
		{
			// When sharing is off in settings, the call stops any running upload timer and
			// discards the given location.
			if (!QvxApp.Settings.Live.ShareMyLocation)
			{
				if (_shareTimer != null) StopShareDelete();
				return; // shutdown
			}
			_location = location;
			UpdateShare();
		}

		public void StopShareDelete()
		{
			var t = _shareTimer;
			t?.Dispose();
			_shareTimer = null;
		}

		public void UpdateShare()
		{
			// The existing timer keeps its old period, so a changed interval setting forces it to
			// be recreated. For example, changing from 60 to 30 seconds disposes the old timer,
			// and the next line starts one with a 30000 ms period.
			if (_shareTimerIntervall != QvxApp.Settings.Live.ShareIntervallSeconds)
			{
				StopShareDelete();
				_shareTimerIntervall = QvxApp.Settings.Live.ShareIntervallSeconds;
			}
			// A due time of 0 runs the first tick at once. The tick does nothing until a location
			// has been stored.
			if (_shareTimer == null) _shareTimer = new System.Threading.Timer(ShareTimerTick, null, 0, _shareTimerIntervall * 1000);
		}

		private async void ShareTimerTick(object a)
		{
			// The location is cleared only after a successful upload. After a failure, the next
			// tick retries the same coordinate unless a newer one has been set in the meantime.
			if (_location == null) return;
			if (await UploadMyLocation(_location, QvxApp.Settings.Live, null))
			{
				_location = null;
			}
		}

		/// <summary>
		/// The method returns whatever ReportShareResult last wrote to ret, which is result.Ok of
		/// the latest report. If no report arrives, it returns false.
		/// </summary>
		public async Task<bool> UploadMyLocation(Coordinate location, LiveSettings livesettings, ReportProgressDelegate reportprogress)
		{
			var ret = false;
			await ShareClient.ShareMyLocation(livesettings.ShareMyUID, location, livesettings.ShareMyID, livesettings.SharedKeys,
																				         ReportShareResult, livesettings.ShareMessage);
			return ret;

			void ReportShareResult(AzureResult result)
			{
				// A non-empty NewRecordId is stored as ShareMyUID and the settings are saved, so
				// later uploads send that id.
				var newid = !string.IsNullOrEmpty(result.NewRecordId);
				if (newid)
				{
					QvxApp.Settings.Live.ShareMyUID = result.NewRecordId;
					QvxApp.SaveSettings(false);
				}

				// When the caller passes no progress delegate, messages go to the main window.
				var p = reportprogress;
				if (p == null)
				{
                    p = (a, b, c) => QvxApp.MainWindow.ReportProgress(a, b, c);
				}

				var msg = result.Status;
				// Only a finished result produces a success or error message. Intermediate results
				// pass their status through as plain status.
				if (result.Done)
				{
					if (result.Ok)
					{
						msg = AppResources.TextShare + Wj.SJ0.Q903(180724) + result.Status + (newid ? Wj.SJ0.Q903(180738) + QvxApp.Settings.Live.ShareMyUID : "");
						p(msg, eReportStatus.Success, 0);
					}
					else
					{
						msg = AppResources.TextShare + Wj.SJ0.Q903(180762) + result.Status;
						p(msg, eReportStatus.Error, 0);
					}
				}
				else
				{
					p(result.Status, eReportStatus.Status, 0);
				}
				ret = result.Ok;
			}
		}
		#endregion

		#region SharedMyPosition

		private List<WaypointEx> _wps;
		private System.Threading.Timer _pollTimer;
		private int _intervallMilliseconds;

		public void StopShareDownload()
		{
			var t = _pollTimer;
			_pollTimer?.Dispose();
			_pollTimer = null;
		}

		private void SetupPollTimer()
		{
			// Repeated calls keep the running timer and its interval.
			if (_pollTimer != null) return;
			if (_wps == null) _wps = new List<WaypointEx>();
			// The interval is capped at 10 seconds. A 30-second setting gives min(30000, 10000) =
			// 10000 ms, and a 5-second setting gives 5000 ms.
			_intervallMilliseconds = Math.Min(QvxApp.Settings.Live.SharedPollingIntervallSeconds * 1000, 10000);
			_pollTimer = new System.Threading.Timer(PollTimerTick, null, 0, _intervallMilliseconds);
		}

		/// <summary>
		/// add or replace a shared location marker in the polled list
		/// </summary>
		public void UpdateSharedMarker(IMarkEx mark)
		{
			// Marks that are not shared locations are ignored and never start the poller.
			if (mark.IsSharedLocation() == false) return; 
			SetupPollTimer();
			lock (_lock)
			{
				// Any entry that IsSame matches is replaced, so markers added here appear at most
				// once in the list.
				var w = GetWp();
				if (w != null) _wps.Remove(w);
				_wps.Add(mark as WaypointEx);
			}

			WaypointEx GetWp()
			{
				return _wps.Find((w) => (w.IsSame(mark)));
			}
		}

		public void RemoveSharedMarkers(Selection mark)
		{
			if (_wps == null) return;
			foreach (var m in mark)
			{
				if (m is WaypointEx w)
				{
					lock (_lock)
					{
						_wps.Remove(w);
					}
				}
			}
			// Removing the last marker stops polling, and a later UpdateSharedMarker call starts
			// it again.
			if (_wps.Count == 0) StopShareDownload();
		}


		private object _lock = new object();

		private async void PollTimerTick(object a)
		{
			// When HjB.klF() returns true, the tick clears the progress display and skips all
			// downloads.
			if (HjB.klF())
			{
				QvxApp.MainWindow.ReportProgress("", eReportStatus.None, 0);
				return;
			}
			if (Network.Available() == false)
			{
				QvxApp.MainWindow.ReportProgress(AppResources.TextNoInternet, eReportStatus.Error, 0);
				return;
			}
			// Markers are downloaded one at a time with a 500 ms pause after each. An exception
			// for one marker is swallowed, so the remaining markers are still polled.
			for (int i = 0; i < _wps.Count; i++)
			{
				try
				{
					var wpex = _wps[i];
					await DownloadSharedLocation(wpex, QvxApp.MainWindow.ReportProgress);
					// A null timer means StopShareDownload ran during the await, so the tick ends
					// without reporting success.
					if (_pollTimer == null) return; // shutdown poller
					Thread.Sleep(500);
				}
				catch (Exception)
				{
				}
			}

			QvxApp.MainWindow.ReportProgress("", eReportStatus.Success, 0);
		}

		public async Task DownloadSharedLocation(WaypointEx wp, ReportProgressDelegate reportprogress)
		{
			var w = wp.Mark as Waypoint;
			var oldw = w.Clone;
			// The server is chosen from the waypoint's Source.
			var s = LiveLocation.GetServer(w.Source);
			var up = await s.UpdateWaypoint(wp, reportprogress);
			// After an update, the waypoint is saved. Flag bits 8 and 131072 in its Flags then
			// zoom the map to it and speak its name.
			if (up)
			{
				wp.Save(true);
				if (HelperX.IsFlagSet(w.Flags, 8)) QvxApp.MapsManager.ZoomInMap(wp);
				if (HelperX.IsFlagSet(w.Flags, 131072)) Speech.WithText(w.Name, true);
				// Timer ticks run on thread-pool threads, so UI refreshes go through
				// Application.Instance.Invoke. The waypoint's track is refreshed as well when one
				// exists.
				await Application.Instance.Invoke(() => ((CommandManager)QvxApp.CommandManager).UpdateAfterChange(new Selection(wp), null, WhatsChanging.Attributes));
				var nl = wp.SharedLocationTrackEx;
				if (nl == null) return;
				await Application.Instance.Invoke(() => QvxApp.CommandManager.UpdateAfterChange(new Selection(wp.SharedLocationTrackEx), null, WhatsChanging.Attributes));
			}
			else if (wp.SharedLabel != wp.GetSharedLabel(s))
			{
				await Application.Instance.Invoke(() => ((CommandManager)QvxApp.CommandManager).UpdateAfterChange(new Selection(wp), null, WhatsChanging.Attributes));
			}
		}

		/// <summary>
		/// Delegates to the server chosen by the waypoint's Source, which fetches points from
		/// fromdate into the given track.
		/// </summary>
		public async Task DownloadTrackOfSharedLocation(WaypointEx wpex, TrackEx track, DateTime fromdate, ReportProgressDelegate reportprogress)
		{
			var w = wpex.Mark as Waypoint;
			var s = LiveLocation.GetServer(w.Source);
			await s.DownloadTrack(wpex, track, fromdate, reportprogress);
		}

		#endregion
	}
}
