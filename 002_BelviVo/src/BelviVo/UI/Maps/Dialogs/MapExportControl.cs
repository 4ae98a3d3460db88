/*
 * Hosts the settings and preview for a map export in a scrollable Eto.Forms control. Start must
 * run first: it sets which scale picker is visible, adds the preview drawing to the map, builds a
 * fresh Preparation from the layer limits and refreshes, and only then subscribes to map content
 * changes and registers as a command updater. BVX undoes those two subscriptions and removes the
 * preview's map layer. Most handlers write one field of the shared MapExportParameter and then
 * call RefreshExportAsync, which asks the worker to prepare the export and shows the test image
 * and status.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using SylaNor.Maps;
using SylaNor.Maps.Export;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using System;
using System.Threading.Tasks;
using Wj;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Maps.Dialogs
{
	public partial class MapExportControl : Scrollable, LwV
	{
		/// <summary>
		/// Static, so these three fields are shared by every instance of the control.
		/// </summary>
		static FormEx _dialog = null;
		static bool _dialogLoaded = false;
		static MapExportFormat _originalChoice;

		TextBoxReadonly _results;
		ImageView _image;
		Button btnStart;
		ReportProgressControl _exportProgress, _refereshProgress;
		OptionPicker<double> printscalepicker;
		OptionPicker<Int32> exportscalepicker;
		LabelNumericStepper exportlevelpicker;

		IMapControlQvm3 _mapControlQvm3;
		IMapControlQvx1 _mapControl;
		internal MapExportParameter _parameter;
		MapExportWorker _worker;
		IDestination _dest;
		bool _loaded;
		IMarkEx _preview;
		/// <summary>
		/// True while a refresh is running; a refresh requested in that time returns at once and is
		/// not queued.
		/// </summary>
		bool _busy = false;

		public void BVX()
		{
			_mapControl.OnContentChanged -= MapControl_OnContentChanged;
			QvxApp.CommandManager.RemoveUpdater(this);

			// The layer holding the preview may be absent, so removal happens only when one is
			// found.
			FbB preview = (FbB)_mapControl.Layer.GetContainingMapLayer(_parameter.PreviewDrawing);
			if (preview != null)
				_mapControl.RemoveLayersFromView(new FbB[] { preview });
		}

		public async Task Start ()
		{
			UpdatePrint();

			await _mapControlQvm3.AddMark(_parameter.PreviewDrawing);

			// A new Preparation is created before RefreshExportAsync, because RefreshExportAsync reads Prepare.TestImage and WMO
			// from it.
			_parameter.Prepare = new Preparation();
			_parameter.Prepare.Limits = Limits.GetLimits(_mapControl.Layer.SaveList());

			await RefreshExportAsync();

			_mapControl.OnContentChanged += MapControl_OnContentChanged;
			QvxApp.CommandManager.AddUpdater(this);
		}

		private void UpdatePrint()
		{
			// Update visibility
			printscalepicker.Visible = _parameter.ToPrinter;
			// The three pickers exclude each other: printing shows only the print scale; otherwise
			// a common tile basemap shows the level picker and any other basemap shows the export
			// scale picker.
			exportscalepicker.Visible = _parameter.ToPrinter == false && !_mapControl.Layer.Basemap.IsCommonTileMap();
			exportlevelpicker.Visible = !_parameter.ToPrinter && _mapControl.Layer.Basemap.IsCommonTileMap();
		}

		private void MapControl_OnContentChanged()
		{
			// Invoke runs the refresh on the UI thread, where the pickers and the image are
			// changed.
			Eto.Forms.Application.Instance.Invoke<Task>(UpdatePrintAndRefresh);
		}

		private async void btnStart_Click(object sender, EventArgs e)
		{
			// The button stays disabled during the export and is re-enabled after success or
			// failure; on failure the exception text replaces the parameter summary.
			btnStart.Enabled = false;
			_exportProgress.Restart();
			_results.Text = _parameter.ToString();

			try
			{
				await _worker.ExportAsync(_dest);
			}
			catch (Exception ex)
			{
				_results.Text = HelperX.CreateExeptionMessage(ex, false, "");
			}

			btnStart.Enabled = true;
		}

		public async Task RefreshExportAsync()
		{
			// RefreshExportAsync exits until _loaded is set, so calls made before then neither prepare an export
			// nor change the preview.
			if (!_loaded)
				return;

			if (_busy)
				return;

			_exportProgress.ReportProgress("", eReportStatus.Indeterminate, 0);
			_refereshProgress.ReportProgress("", eReportStatus.Running, 0);

			try
			{
				_busy = true;
				btnStart.Enabled = false;

				// error is filled only by c1dn, so a failed ParameterIsOk check throws with this
				// empty message.
				string error = "";
				if (!_parameter.ParameterIsOk)
					throw new Exception(error);
				if (!_dest.c1dn(_mapControl, out error))
					throw new Exception(error);

				await _worker.PrepareAsync(_dest, _parameter);
				// After a successful prepare with no test image, the view is left empty rather
				// than showing the previous image.
				_image.Image = null;

				if (_parameter.Prepare.TestImage != null)
					_image.Image = BitmapPixelExtensions.BgraPixelsToBitmap(_parameter.Prepare.TestImage.l6a());

				// Start is enabled only when WMO returns true; after an exception it stays
				// disabled from the earlier step.
				btnStart.Enabled = _parameter.Prepare.WMO();
			}
			catch (Exception ex)
			{
				// Failures are kept in the parameter instead of being rethrown; the finally block
				// shows them through ToString.
				_parameter.Status = ExportStatus.Error;
				_parameter.Error = ex.Message;
			}
			finally
			{
				_busy = false;
				_exportProgress.ReportProgress("", eReportStatus.Indeterminate, 0);
				_refereshProgress.ReportProgress("", eReportStatus.TurnAutoOn, 0);
				_results.Text = _parameter.ToString();
			}
		}

		private bool CheckExportProgress()
		{
			return _exportProgress.IsRunning;
		}

		public async Task UpdateAfterDelete(LanraVia.Db.Selection selection)
		{
			// Comparing as object checks reference identity, so only an edit to the preview
			// drawing itself marks pages as user-edited and triggers a refresh.
			if ((object)selection?.Parent?.MarkExFirstItem == (object)_parameter.PreviewDrawing)
			{
				_parameter.PagesWhereEditedByUser = true;
				await RefreshExportAsync();
			}
		}

		public async Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatsChanging)
		{
			if ((object)selection?.Parent?.MarkExFirstItem == (object)_parameter.PreviewDrawing)
			{
				_parameter.PagesWhereEditedByUser = true;
				await RefreshExportAsync();
			}
		}

		public Task UpdateAfterNew(Selection selection, bool soundWav)
		{
			return Task.CompletedTask;
		}

		public Task UpdateAfterUnitsChange()
		{
			return Task.CompletedTask;
		}

		private async void btnArea_Click(object sender, EventArgs e)
		{
			// In rectangle mode the user confirms and then draws a lasso; the area arrives later
			// in OnAreaSelected. In any other mode the area is cleared so the pages are computed
			// again.
			if (_parameter.What == ExportWhat.SelectWithRectangle)
			{
				Action<LocationArea> selected = new Action<LocationArea>(OnAreaSelected);

				if (Helper.MessageBoxShowOkCancel(AppResources.SelectTwoPointsInMap, null, MessageBoxDefaultButton.OK))
					_mapControl.DrawInMap.SelectByLasso(selected);
			}
			else
			{
				_parameter.AreaWgs = null;
				_parameter.PagesWhereEditedByUser = false;
				await RefreshExportAsync();
			}
		}

		private async void OnAreaSelected(LocationArea a)
		{   // Called when user has selected the area in the map
			_parameter.AreaWgs = a;
			_parameter.PagesWhereEditedByUser = false;
			// The lasso callback sends the refresh back through the UI thread.
			Eto.Forms.Application.Instance.Invoke<Task>(RefreshAsync);
		}

		private async Task RefreshAsync()
		{
			await RefreshExportAsync();
		}

		private async void OnNewPrintScale(double value)
		{   // Called when user change print scale
			// The picker's SelectedItem is stored, not the value argument.
			_parameter.PrintRealMapScale = printscalepicker.SelectedItem;
			await RefreshExportAsync();
		}

		private async void OnNewExportScale(int value)
		{   // Called if user change export display scale
			_parameter.ExportScalePercent = exportscalepicker.SelectedItem;
			await RefreshExportAsync();
		}

		private async void OnNewExportLevel(Control sender)
		{
			// The cast drops any fraction, so a stepper value of 12.7 becomes level 12.
			_parameter.ExportLevel = (int)exportlevelpicker.Value;
			await RefreshExportAsync();
		}

		private async void OnDestinationParameterChanged()
		{
			await RefreshExportAsync();
		}

		private async void OnRefreshMouse(object sender, MouseEventArgs e)
		{
			await RefreshExportAsync();
		}

		private async Task UpdatePrintAndRefresh()
		{
			UpdatePrint();
			await RefreshExportAsync();
		}
	}
}
