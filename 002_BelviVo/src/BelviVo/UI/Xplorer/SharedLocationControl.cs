/*
 * Shows and edits the live-sharing settings of the waypoints selected in a details panel, as a
 * lazily built tab page. Its content is built only on first load; after that, Refresh copies four
 * flag bits and the shared status from the selection into the controls. Each checkbox change calls
 * back into the details panel's Save, which in turn reaches SaveChanges to write the bits back.
 * Two buttons start async downloads through the live manager: one refreshes the shared location of
 * every selected waypoint, the other fetches a track for a single one.
 */
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Qmv;
using System.Collections.Generic;
using System.Linq;
using BelviVo.Live;
using System;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class SharedLocationControl : LazyTabPage, IDetails
    {
        private DetailsControl _details;

        private LabelCheckbox chkSavetracklog;
        private LabelCheckbox chkCenter;
        private LabelCheckbox chkSpeed;
        private LabelCheckbox chkSayName;
        private LabelTextbox txtInfo;
        private Button btnDownloadTrack;
        private ReportProgressControl _progress;
        private TrackEx _downloadedTrackEx;
        private Track _downloadedTrack;

        /// <summary>
        /// Only registers CreateContent; the controls stay null until the lazy load runs it.
        /// </summary>
        public SharedLocationControl(DetailsControl details): base()
        {
            _details = details;
            _isScrollable = false;
            Text = AppResources.TextShared;

            CreateContentFunc = CreateContent;
        }

        private void _InfoChanged(Control sender)
        {
            _details.Save(true, true);
        }

        /// <summary>
        /// Runs the base lazy load first so the controls exist before Refresh fills them.
        /// </summary>
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        List<Command> IDetails.ToolbarCommands => new List<Command>();

        private void _CheckBoxChanged(Control sender)
        {
            _details.Save(true, true);
        }

        private void _TextChanged(string newText)
        {
            _details.Save(true, true);
        }

        private void _PoiGroupChanged(PoiGroup poiGroup)
        {
            _details.Save(true, true);
        }

        /// <summary>
        /// Returns early before the lazy load, since the controls are still null then.
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            _progress.ReportProgress("");

            // Distinct reduces the selection to the set of values actually present, so a list of
            // one means all selected waypoints agree and a list of two means they differ.
            var track_Enabled = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 8)).Distinct().ToList();
            var enabled_SayName = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 131072)).Distinct().ToList();
            var enabled_Tracklog = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 4)).Distinct().ToList();
            var speed_Enabled = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 524288)).Distinct().ToList();
            var printNames = _details._selection.Select(s => (s.Mark as Waypoint).SharedStatus).Distinct().ToList();

            chkCenter.SetValue(track_Enabled);
            chkSayName.SetValue(enabled_SayName);
            chkSavetracklog.SetValue(enabled_Tracklog);
            chkSpeed.SetValue(speed_Enabled);

            txtInfo.SetValue(printNames);
            // Track download works on one waypoint only, so it is enabled just for a single
            // selection.
            btnDownloadTrack.Enabled = _details._selection.IsSingle;
        }

        public void SaveChanges(ref WhatsChanging whatsChanging)
        {
            if (NeedLazyLoad)
                return;

            // A bit is written only when its checkbox holds a value; otherwise each waypoint keeps
            // its own bit. Unchecking the centre box on a mark with Flags 12 targets bit 8 while
            // bit 4 is left to the save-tracklog box.
            foreach (var wp in _details._selection)
            {
                var newFlags = wp.Mark.Flags;
                if (chkCenter.HasValue) HelperX.FlagSet(ref newFlags, 8, chkCenter.Value.Value);
                if (chkSayName.HasValue) HelperX.FlagSet(ref newFlags, 131072, chkSayName.Value.Value);
                if (chkSavetracklog.HasValue) HelperX.FlagSet(ref newFlags, 4, chkSavetracklog.Value.Value);
                if (chkSpeed.HasValue) HelperX.FlagSet(ref newFlags, 524288, chkSpeed.Value.Value);
                // Flags are changed on a local copy and assigned once per waypoint.
                wp.Mark.Flags = newFlags;
            }
        }

        private Control CreateContent()
        {
            chkSavetracklog = new LabelCheckbox(AppResources.SaveTracklog);
            chkSavetracklog.OnNewValue += _CheckBoxChanged;
            chkCenter = new LabelCheckbox(AppResources.CenterOnNewLocation);
            chkCenter.OnNewValue += _CheckBoxChanged;
            chkSpeed = new LabelCheckbox(AppResources.ParameterSpeed);
            chkSpeed.OnNewValue += _CheckBoxChanged;
            chkSayName = new LabelCheckbox(AppResources.SharedNewLocationSayName);
            chkSayName.OnNewValue += _CheckBoxChanged;

            var btnUpdate = new Button { Text = AppResources.TextUpdate };
            btnUpdate.Click += BtnUpdate_Click;
            _progress = new ReportProgressControl(false, false,false);

            txtInfo = new LabelTextbox("", "", 40, 0, true, false, "");

            btnDownloadTrack = new Button { Text = AppResources.TrackDownload, Visible = false};
            btnDownloadTrack.Click += BtnDownloadTrack_Click;

            // The update button, the download button and the progress control share one vertically
            // centred row.
            return StandardLayouts.GenericForm(chkSavetracklog, chkCenter, chkSpeed, chkSayName, StandardLayouts.CenterVertical(btnUpdate, btnDownloadTrack, _progress, 6, new Padding(0, 6, 0, 6)), txtInfo);
        }

        private async void BtnUpdate_Click(object sender, System.EventArgs e)
        {
            // Waypoints are awaited one after another, so downloads never overlap and all of them
            // report to the same progress control.
            foreach (var item in _details._selection)
            {
                await QvxApp.LiveManager.DownloadSharedLocation(item as WaypointEx, _progress.ReportProgress);
            }
        }

        private async void BtnDownloadTrack_Click(object sender, System.EventArgs e)
        {
            var wpex = _details._selection.MarkExFirstItem as WaypointEx;
            // Requests the track from 300 days before today; this start date also becomes part of
            // the track name.
            var fromdate = DateTime.Today - TimeSpan.FromDays(300.0);

            var newtrack = new Track();
            newtrack.Name = wpex.Mark.Name + "_" + HelperX.DateToString(fromdate, false);
            // Reuses or creates the category for remote data so repeated downloads land in the
            // same place.
            newtrack.IdCat = wpex.Viewmodel.GetOrCreateCategorieId(@"ErxLive", EnumsConsts.eDatatypes.REMOTE_CMD);
            newtrack.Visible = true;
            newtrack.Datetime = System.DateTime.UtcNow;

            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.TrackLogLine, newtrack);

            var newtrackex = new TrackEx(newtrack, wpex.Viewmodel);

            // The download runs on a worker task so the UI thread stays free while it lasts.
            await System.Threading.Tasks.Task.Run(async () =>
            {
                await QvxApp.LiveManager.DownloadTrackOfSharedLocation(wpex, newtrackex, fromdate, _progress.ReportProgress);
            });

            // The detail view opens only after the download task has finished.
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(newtrackex, null, null, typeof(SharedTrackControl),null,null );
        }   
    }
}
