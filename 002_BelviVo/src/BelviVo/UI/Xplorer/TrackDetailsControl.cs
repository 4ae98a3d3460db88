/*
 * Tab page that shows track tools and a summary for the tracks currently selected in `_details`.
 * Its buttons run track operations on that selection, such as reducing points, closing gaps,
 * fetching elevations, joining, copying to a route, reverting and recalculating speed and course,
 * while `_status` shows busy or ready. Edits that change geometry go through `GeometryChanged`,
 * which refreshes the statistics and chart tabs and saves. `SaveChanges` then reports
 * `WhatsChanging.All` to the caller. `Refresh` uses controls built in `DistanceStatsPanel`, so it
 * returns early while `NeedLazyLoad` is true.
 */
using System;
using LanraVia;
using LanraVia.Db;
using System.Collections.Generic;
using BelviVo.Xplorer.Track;
using LanraVia.Localization;
using BelviVo.Settings;
using System.Threading.Tasks;
using BelviVo.Xplorer;
using Eto.Forms;
using LanraVia.Geo;
using LanraVia;
using SylaNor.Maps.Dems;
using BelviVo.UI.Icons;

namespace BelviVo.UI.Xplorer
{
	public partial class TrackDetailsControl : LazyTabPage, IDetails
	{
		ReportProgressControl _status;
		ReportProgressControl elevationonlineStatus;
		DetailsControl _details;
		Button _recalcButton;
		Button _joinButton;
		Button _toRouteButton;
		/// <summary>
		/// Set by `GeometryChanged` and by the refresh button when a statistics update reports a
		/// change; `SaveChanges` reads it to widen the change scope.
		/// </summary>
		bool _geometryChanged;

		/// <summary>
		/// A new empty list is returned on each get, so this page adds no toolbar commands.
		/// </summary>
		List<Command> IDetails.ToolbarCommands
		{
			get
			{
				return new List<Command>();
			}
		}

		Control ReducePanel()
		{
			LabelNumericStepper pointsStepper, usermeterStepper;
			// Both steppers accept 0 to 1000000 in steps of 1 and start from the values saved in
			// the dialog settings.
			pointsStepper = new LabelNumericStepper("", ((Settings.Settings)QvxApp.Settings).Dialogs.TrackReducePoints, 0, 1000000, 1, rightAlign: 70);
			usermeterStepper = new LabelNumericStepper("", ((Settings.Settings)QvxApp.Settings).Dialogs.TrackReduceUserMeters, 0, 1000000, 1, rightAlign: 70);

			// `ValueLabels` and `Values` are matched by index, so an entry added to one list needs
			// an entry at the same position in the other.
			var reducemodePicker = new OptionPicker<LanraVia.Geo.TrackProzessor.ReduceMode>(AppResources.TrprocResolution)
			{
				ValueLabels = new List<string>() { " (5-50)" + AppResources.TextPoints, AppResources.TracklogResolutionLow, AppResources.TracklogResolutionMed, AppResources.TracklogResolutionFine, "Simple" },
				Values = new List<LanraVia.Geo.TrackProzessor.ReduceMode> { LanraVia.Geo.TrackProzessor.ReduceMode.Points, LanraVia.Geo.TrackProzessor.ReduceMode.TracklogCompatible,
					LanraVia.Geo.TrackProzessor.ReduceMode.Simple2, LanraVia.Geo.TrackProzessor.ReduceMode.Simple, LanraVia.Geo.TrackProzessor.ReduceMode.Meters }
			};
			// At most one stepper is shown: the meters stepper for `Meters`, the points stepper
			// for `Points`, and neither for the other modes. The handler is attached before the
			// saved mode is assigned below, so that assignment can set the initial visibility.
			reducemodePicker.OnNewValue += v =>
			{
				usermeterStepper.Visible = v == LanraVia.Geo.TrackProzessor.ReduceMode.Meters;
				pointsStepper.Visible = v == LanraVia.Geo.TrackProzessor.ReduceMode.Points;
			};
			reducemodePicker.SelectedItem = ((Settings.Settings)QvxApp.Settings).Dialogs.TrackreduceMode;

			var button = new ButtonEx { Text = AppResources.TrprocReduce };
			// An undo snapshot is taken before reducing so the edit can be undone. The chosen mode
			// and stepper values are written back to settings only after `ReduceAsync` finishes.
			button.Click += async (sender, e) =>
			{
				_status.ReportProgress(AppResources.TrprocReduce + "-" + AppResources.TrprocResolution + _details._selection.ToString(), eReportStatus.Busy);
				QvxApp.UndoManager.Add(_details._selection, WhatsChanging.All);  // reducing changes everything
				await LanraVia.Geo.TrackProzessor.ReduceAsync(_details._selection, reducemodePicker.SelectedItem, (int)pointsStepper.Value,
									 (int)usermeterStepper.Value);

				((Settings.Settings)QvxApp.Settings).Dialogs.TrackreduceMode = reducemodePicker.SelectedItem;
				((Settings.Settings)QvxApp.Settings).Dialogs.TrackReducePoints = (int)pointsStepper.Value;
				((Settings.Settings)QvxApp.Settings).Dialogs.TrackReduceUserMeters = (int)usermeterStepper.Value;
				GeometryChanged();
				_status.ReportProgress("", eReportStatus.Ready);
				Refresh();
			};

			return StandardLayouts.CenterVertical(6, button, reducemodePicker, pointsStepper, usermeterStepper, null);
		}

		Control DistanceStatsPanel()
		{
			_status = new ReportProgressControl() { Width = 350 };

			_recalcButton = new Button
			{
				ToolTip = AppResources.TextRefresh,
				Image = IconFactory.GetToolbarDynamicIcon(AppResources.Refresh, 0, 2),
				Size = EtoHelper.ButtomImageSize,
				Style = UITools.UIMETROTINY.ViewBtnText
			};
			_recalcButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(_details._selection.ToString(), eReportStatus.Busy);
				// Statistics are recomputed off the UI thread. Each selected item is cast to
				// `TrackEx`, and `_geometryChanged` becomes true if any update returns true. The
				// save and tab refreshes run after the await.
				await Task.Run(async () =>
				{
					foreach (var mark in _details._selection)
					{
						if (LanraVia.Db.Statistic.StatsManager.UpdateTrackStatistic(mark.Mark, (mark as TrackEx).Track))
							_geometryChanged = true;
					}
				});
				_details.Save(true, true);
				_status.ReportProgress("", eReportStatus.Ready);
				_details._lazyTabControl.RefreshTabPage(typeof(TrackStatisticsControl));
				_details._lazyTabControl.RefreshTabPage(typeof(TrackChartControl));
				Refresh();
			};

			var closeGapsButton = new ButtonEx { Text = AppResources.CloseFPs };
			closeGapsButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(((Button)sender).Text + "-" + _details._selection.ToString(), eReportStatus.Busy);
				QvxApp.UndoManager.Add(_details._selection, WhatsChanging.All);
				// `GeometryChanged` is called only when the returned count is above zero, so a
				// selection with no gaps closed triggers no refresh or save.
				var n = await LanraVia.Geo.TrackProzessor.CloseFpsAsync(_details._selection);
				if (n > 0)
				{
					GeometryChanged();
				}
				_status.ReportProgress("", eReportStatus.Ready);
				Refresh();
			};

			var elevationonlineButton = new GetElevationButton();
			// The undo snapshot is added before fetching, so it is recorded even when
			// `GetElevations` returns false. In that case nothing is refreshed.
			elevationonlineButton.OnGetElevationsClicked += async (s, e) =>
			{
				QvxApp.UndoManager.Add(_details._selection, WhatsChanging.All);
				if (await elevationonlineButton.GetElevations(_details._selection))
				{
					GeometryChanged();
					Refresh();
				}
			};

			_joinButton = new ButtonEx { Text = AppResources.TextJoin };
			_joinButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(AppResources.TextJoin + "-" + _details._selection.ToString(), eReportStatus.Busy);
				// The joined result is opened in a new detail dialog. This handler adds no undo
				// entry and does not call `GeometryChanged`.
				var joined = await LanraVia.Geo.TrackProzessor.JoinTracksAsync(_details._selection);
				QvxApp.XplorerManager.InfoDialogs.CreateDetail(joined);
				_status.ReportProgress("", eReportStatus.Ready);
			};

			_toRouteButton = new ButtonEx { Text = AppResources.CopyToNewRoute };
			_toRouteButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(((Button)sender).Text + "-" + _details._selection.ToString(), eReportStatus.Busy);
				// The created route gets the default viewmodel and category before its detail
				// dialog opens.
				var sel = await LanraVia.Geo.TrackProzessor.ToRoute(_details._selection);
				LanraVia.Db.DefaultTables.AssignDefaultViewmodelAndCat(sel);
				QvxApp.XplorerManager.InfoDialogs.CreateDetail(sel);
				_status.ReportProgress("", eReportStatus.Ready);
			};

			var revertButton = new ButtonEx { Text = AppResources.TrackRevert };
			revertButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(((Button)sender).Text + "-" + _details._selection.ToString(), eReportStatus.Busy);
				// Geometry is marked changed only when `RevertTrack` returns true.
				if (await LanraVia.Geo.TrackProzessor.RevertTrack(_details._selection))
				{
					GeometryChanged();
				}
				_status.ReportProgress("", eReportStatus.Ready);
				Refresh();
			};

			var calcSpeedCourseButton = new ButtonEx { Text = AppResources.CalcSpeedCourse };
			calcSpeedCourseButton.Click += async (sender, e) =>
			{
				_status.ReportProgress(((Button)sender).Text + "-" + _details._selection.ToString(), eReportStatus.Busy);
				QvxApp.UndoManager.Add(_details._selection, WhatsChanging.All);
				if (await LanraVia.Geo.TrackProzessor.CalcSpeedCourse(_details._selection))
				{
					GeometryChanged();
				}
				_status.ReportProgress("", eReportStatus.Ready);
				Refresh();
			};

			var exp = new ExpanderEx(AppResources.TrackDistancesAndTimings, false, true);
			exp.Header = AppResources.TextTools + AppResources.TextHelper02142;
			exp.Content = StandardLayouts.VerticalMargin(ReducePanel(),
														 elevationonlineButton,
														 _joinButton,
														 closeGapsButton,
														 _toRouteButton,
														 revertButton,
														 calcSpeedCourseButton);

			// Rows are the status line, the refresh button and the tools expander. The trailing
			// null row is an Eto filler that takes up the remaining height so the rows above stay
			// at the top.
			var tableControl = new TableLayout { Padding = 0, Spacing = new Eto.Drawing.Size(3, 6) };
			tableControl.Rows.Add(new TableRow(new TableCell(_status)));
			tableControl.Rows.Add(new TableRow(new TableCell(StandardLayouts.CenterVertical(_recalcButton, null))));
			tableControl.Rows.Add(new TableRow(new TableCell(exp)));
			tableControl.Rows.Add(null);
			return tableControl;
		}

		public void Refresh()
		{
			if (NeedLazyLoad)
				return;

			// Join needs at least two selected items. With one item the status shows that item's
			// summary, otherwise the combined summary.
			_joinButton.Enabled = _details._selection.Count > 1;

			if (_details._selection.Count > 1)
				_status.ReportProgress(_details._selection.JoinedSummary(), default(eReportStatus));
			else
				_status.ReportProgress(_details._selection.MarkFirstItem.Summary, default(eReportStatus));
		}

		internal override void LazyLoad()
		{
			base.LazyLoad();
			Refresh();
		}

		/// <summary>
		/// This can only raise the caller's value to `All`. It leaves the value untouched when the
		/// page was never loaded or no geometry change happened.
		/// </summary>
		public void SaveChanges(ref WhatsChanging whatsChanging)
		{
			if (!NeedLazyLoad)
				if (_geometryChanged)
					whatsChanging = WhatsChanging.All;
		}

		/// <summary>
		/// The statistics and chart tabs are refreshed first. The flag is then set so `SaveChanges`
		/// reports `All`, and the selection is saved.
		/// </summary>
		void GeometryChanged()
		{
			_details._lazyTabControl.RefreshTabPage(typeof(TrackStatisticsControl));
			_details._lazyTabControl.RefreshTabPage(typeof(TrackChartControl));
			_geometryChanged = true;
			_details.Save(true, true);
		}

		/// <summary>
		/// Only the tab caption is set here. The panels are built later, during lazy loading.
		/// </summary>
		public TrackDetailsControl()
		{
			this.Text = AppResources.TextDbTrack;
		}
	}
}
