/*
 * Builds and drives a panel for editing a map's calibration: the mode picker, the datum and
 * projection dialogs, a grid of calibration points, world-file import and re-import from the map
 * file. Control must run before SetMap, because SetMap writes to the widgets that Control creates.
 * SetMap loads the map item's CalibrationInfo into _cali with events suppressed and fills the grid
 * with items that share _cali's point objects, so cell edits change the model in place. Each
 * change ends in NotifyChanged, which reads the point list back out of the grid through the
 * CalibrationInfo getter and raises OnCalibrationChanged.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Wj;
using BelviVo.UI.Maps;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Calibration
{
	public class CalibrationControl
	{
		private GridView _grid;
		private Label _statusPoints;
		private Label _statusCali;
		private LabelCheckbox _chkCalpoints;
		private LabelCheckbox _chkPointsAreWgs;
		private Button _addButton;
		private Button _deleteButton;
		private Button _setButton;
		private Button _showButton;
		private Button _readWorldfileButton;
		private StackLayout _stack;
		private OptionPicker<CalMode> _calmodePicker;
		private Button _paramsButton;
		private Button _datumButton;
		private ButtonWithProgress _reimportButton;
		private CalibrationInfo _cali;
		private MapEx _mapex = null;
		/// <summary>
		/// True only while the CalibrationInfo setter runs, so that NotifyChanged does not raise
		/// change events for values that are being loaded rather than edited.
		/// </summary>
		private bool _noEvent = false;
		/// <summary>
		/// Resolved lazily by MapLayer and cleared by SetMap and MapLayer_Disposed; _mapControl is
		/// filled in by the same call and cleared together with it.
		/// </summary>
		private Wj.FbB _maplayer;
		private IMapControlQvm3 _mapControl;

		public event CalibrationChangedDelegate OnCalibrationChanged;

		public CalibrationControl()
		{
			RJo.KP9YRz();
		}

		/// <summary>
		/// hastools is not read; the tools expander is always added. The returned stack is hidden
		/// by SetMap when the map has nothing to calibrate.
		/// </summary>
		public Control Control(bool hastools)
		{
			int height, width;
			height = 50;
			width = 150;
			_statusCali = new Eto.Forms.Label() { Width = 350 };
			_calmodePicker = new OptionPicker<CalMode>(SJ0.Q903(144206), height, width, 0);
			_calmodePicker.ValueLabels = new List<string> { SJ0.Q903(144218), SJ0.Q903(144246) };
			_calmodePicker.Values = new List<CalMode> { CalMode.BuiltIn, CalMode.Custom };
			_calmodePicker.OnNewValue += new OptionPicker<CalMode>.ValueChangedDelegate(CalmodePicker_OnNewValue);

			_datumButton = new IFu()
			{
				Text = SJ0.Q903(144270),
			};
			_datumButton.Click += new EventHandler<EventArgs>(DatumButton_Click);
			_paramsButton = new IFu()
			{
				Text = SJ0.Q903(144290)
			};
			// Starts disabled to match the default mode; CalmodePicker_OnNewValue then switches
			// this button and the datum button in opposite directions.
			_paramsButton.Enabled = false;
			_paramsButton.Click += new EventHandler<EventArgs>(ParamsButton_Click);

			_reimportButton = new ButtonWithProgress(AppResources.CaliReimport, 0, true, false);
			_reimportButton.Click += new EventHandler<EventArgs>(ReimportButton_Click);

			var toolsexpand = new ExpanderEx(SJ0.Q903(144318), true, true);
			toolsexpand.Header = AppResources.TextTools;
			toolsexpand.Content = StandardLayouts.VerticalMargin(_reimportButton, new Eto.Drawing.Padding(0));

			var modeexpand = new ExpanderEx(SJ0.Q903(144318), true, true);
			modeexpand.Header = SJ0.Q903(143492);
			modeexpand.Content = StandardLayouts.VerticalMargin(_calmodePicker,
				StandardLayouts.CenterVertical(_datumButton, _paramsButton), new Eto.Drawing.Padding(0));

			var pointsexpand = CreatePointsControl();

			_stack = StandardLayouts.VerticalMargin(HorizontalAlignment.Stretch, new Eto.Drawing.Padding(0), _statusCali, new WikiHelpButton(SJ0.Q903(144352)),
				modeexpand, pointsexpand, toolsexpand);

			return _stack;
		}

		private Eto.Forms.Control CreatePointsControl()
		{
			_readWorldfileButton = new IFu() { Text = SJ0.Q903(1788), Width = 30 };
			_readWorldfileButton.ToolTip = SJ0.Q903(144406);
			_readWorldfileButton.Click += new EventHandler<EventArgs>(ReadWorldfileButton_Click);
			_addButton = new IFu() { Text = SJ0.Q903(144466), Width = 30 };
			_addButton.ToolTip = AppResources.CaliAddpointCursor;
			_addButton.Click += new EventHandler<EventArgs>(AddButton_Click);
			_deleteButton = new IFu() { Text = SJ0.Q903(1490), Width = 30, Enabled = false };
			_deleteButton.Click += new EventHandler<EventArgs>(DeleteButton_Click);
			_setButton = new IFu() { Text = SJ0.Q903(144472), Width = 30, Enabled = false };
			_setButton.Click += new EventHandler<EventArgs>(SetButton_Click);
			_showButton = new IFu() { Text = SJ0.Q903(1782), Width = 30, Enabled = false };
			_showButton.Click += new EventHandler<EventArgs>(ShowButton_Click);

			_statusPoints = new Eto.Forms.Label();
			_grid = new GridView();
			_grid.Size = new Eto.Drawing.Size(400, 200);
			_grid.Columns.Add(PresenterExtensions.MarkStatusColumn(SJ0.Q903(8338), SJ0.Q903(8338), null, TextAlignment.Left, false, 0, false));
			_grid.Columns.Add(PresenterExtensions.MarkStatusColumn(SJ0.Q903(144478), SJ0.Q903(144536), null, TextAlignment.Center, false, 110, false));
			_grid.Columns.Add(PresenterExtensions.MarkStatusColumn(SJ0.Q903(144556), SJ0.Q903(144578), null, TextAlignment.Center, true, 200, false));
			_grid.CellEdited += new EventHandler<GridViewCellEventArgs>(Grid_CellEdited);
			_grid.SelectionChanged += new EventHandler<EventArgs>(Grid_SelectionChanged);
			_grid.CellDoubleClick += new EventHandler<GridCellMouseEventArgs>(Grid_CellDoubleClick);

			_chkPointsAreWgs = new LabelCheckbox(SJ0.Q903(144588));
			_chkPointsAreWgs.OnNewValue += new LabelCheckbox.ValueChangedDelegate(ChkPointsAreWgs_OnNewValue);
			_chkCalpoints = new LabelCheckbox(AppResources.CaliEditPoints);
			_chkCalpoints.OnNewValue += new LabelCheckbox.ValueChangedDelegate(ChkCalpoints_OnNewValue);

			var showexpand = new ExpanderEx(SJ0.Q903(144628), false, true);
			showexpand.Header = AppResources.TextPoints;
			showexpand.Content = StandardLayouts.VerticalMargin(_chkCalpoints,
				StandardLayouts.CenterVertical(_showButton, _setButton, _addButton, _deleteButton, _readWorldfileButton, _chkPointsAreWgs),
				_grid, _statusPoints, new Eto.Drawing.Padding(0));
			return showexpand;
		}

		/// <summary>
		/// Besides raising the event, this refreshes the status text and clears the re-import
		/// progress. The status background color is set only by the CalibrationInfo setter.
		/// </summary>
		private void NotifyChanged()
		{
			if (_noEvent)
				return;

			// Passing the CalibrationInfo property rather than _cali makes the getter copy the
			// grid rows, the WGS flag and a cleared polygon into _cali before listeners see it.
			var cb = OnCalibrationChanged;
			if (cb != null)
				cb(CalibrationInfo);
			_statusCali.Text = _cali.IsCalibrated ? _cali.ToString() : AppResources.CalIncomplete + SJ0.Q903(1692) + _cali.ReasonIfCaliNotOk;

			_reimportButton.ReportProgress("", 0, 0);
		}

		Wj.FbB MapLayer
		{
			get
			{
				// The first access asks MapsManager for the window of _mapex; the Disposed handler
				// resets both fields so that the next access fetches a new window.
				if (_maplayer == null)
				{
					_maplayer = ((MapsManager)QvxApp.MapsManager).CreateOrGetMapWindow(_mapex, out _mapControl);
					if (_maplayer != null)
						_maplayer.Disposed += MapLayer_Disposed;
				}
				return _maplayer;
			}
		}

		internal void SetMap(MapEx mapex)
		{
			// Switching to a different map turns point display off; reloading the same map keeps
			// the checkbox as it is.
			if (!DbExtensions.IsSame(_mapex, mapex))
				_chkCalpoints.Value = false;

			_mapex = mapex;
			// Dropping the cached layer makes the next MapLayer access resolve the window of the
			// new map.
			_maplayer = null;
			_mapControl = null;
			_reimportButton.ReportProgress("", 0, 0);

			// A map is edited only when it exists, needs calibration and is usable; in every other
			// case _cali becomes null and FillGrid binds an empty grid.
			if (_mapex != null && !(_mapex.Mark as MapItem).Calibration.DontNeedThis && !(_mapex.Mark as MapItem).Qv7CantUse)
			{
				CalibrationInfo = (_mapex.Mark as MapItem).Calibration;
				// Reading MapLayer here may create the map window; the layer's own ShowCalpoints
				// flag wins over the one stored on _mapex.
				_chkCalpoints.Value = MapLayer != null ? (MapLayer.MarkEx as MapEx).ShowCalpoints : _mapex.ShowCalpoints;
				_stack.Visible = true;
			}
			else
			{
				_cali = null;
				_stack.Visible = false;
			}

			FillGrid();
			UpdateButtons();
		}

		public CalibrationInfo CalibrationInfo
		{
			get
			{
				// The grid rows are the source of truth, so a point added to
				// _cali.CalibrationPoints without a following FillGrid would be dropped here.
				_cali.CalibrationPoints = _grid.DataStore.Select(p => (p as CalPointGridItem).CalPoint).ToList();
				_cali.CalPointsAreLatLon = _chkPointsAreWgs.Value.Value;
				_cali.BoundingPolygon = null;     // points may have changed, so a stored polygon is no longer valid
				return _cali;
			}
			private set
			{
				// Setting the picker and the checkbox can raise their change handlers; the flag
				// keeps those handlers from raising OnCalibrationChanged while a value is being
				// loaded.
				_noEvent = true;
				_cali = value;
				_calmodePicker.SelectedItem = _cali.CalMode;
				_chkPointsAreWgs.SetValue(_cali.CalPointsAreLatLon);

				_statusCali.Text = _cali.IsCalibrated ? _cali.ToString() : AppResources.CalIncomplete + SJ0.Q903(1692) + _cali.ReasonIfCaliNotOk;
				_statusCali.BackgroundColor = _cali.IsCalibrated ? _calmodePicker.BackgroundColor : Eto.Drawing.Colors.Orange;

				_noEvent = false;
			}
		}

		/// <summary>
		/// Fails, and says so in the points status line, unless a map layer and control exist and
		/// the cursor carries a pixel position; on success the pixel tuple is passed on unchanged.
		/// </summary>
		private bool GetCursorPos(out System.Tuple<double /*px*/, double /*py*/> mappixel)
		{
			Coordinate cursor = MapLayer != null && _mapControl != null ? _mapControl.CursorLocation : null;

			// Invalid position to derive map pixel from
			if (cursor == null || cursor.More == null || cursor.More.Pixel == null)
			{
				_statusPoints.Text = AppResources.CursorNotSet;
				mappixel = null;
				return false;
			}

			mappixel = cursor.More.Pixel;
			return true;
		}

		#region grid

		/// <summary>
		/// Wraps one model point for a grid row. Name and IsWgs exist only for display, and the
		/// dirty flag records whether the last CooString assignment changed the text.
		/// </summary>
		public class CalPointGridItem : Eto.Forms.GridItem
		{
			private CalibrationInfo.CalibrationPoint m_calpoint;
			private string m_name;            // name in ui, not in model
			private bool m_is_wgs;          // gui state, not model
			private bool _dirty;
			string _coostring;

			public CalibrationInfo.CalibrationPoint CalPoint
			{
				get
				{
					return m_calpoint;
				}
				set
				{
					m_calpoint = value;
				}
			}

			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			/// <summary>
			/// Non-empty whenever either the geographic point or the pixel point is incomplete, for
			/// example after coordinate text that did not parse.
			/// </summary>
			public string ParseResult
			{
				get
				{
					if (!CalPoint.GeoPoint.IsOk || !CalPoint.MapPoint.IsOk)
						return Name + SJ0.Q903(185346);
					return "";
				}
			}

			public bool IsWgs
			{
				get
				{
					return m_is_wgs;
				}
				set
				{
					m_is_wgs = value;
				}
			}

			/// <summary>
			/// Returns the flag and clears it, so one edit produces at most one notification from
			/// Grid_CellEdited.
			/// </summary>
			internal bool CheckAndResetDirty()
			{
				bool dirty = _dirty;
				_dirty = false;
				return dirty;
			}

			public string CooString
			{
				get
				{
					// In WGS mode the text is formatted only while the cache is empty, so text
					// that failed to parse stays visible for correction. The other mode reformats
					// X and Y on every read when they are valid.
					if (IsWgs)
					{
						if (string.IsNullOrEmpty(_coostring))
						{
							if (CalPoint.GeoPoint.IsOk)
								_coostring = LanraVia.Geo.Units.ToStringCoo(new LanraVia.Geo.Coordinate(CalPoint.GeoPoint.Y.Value, CalPoint.GeoPoint.X.Value));
						}
					}
					else
					{
						if (CalPoint.GeoPoint.IsOk)
							_coostring = CalPoint.GeoPoint.X.Value.ToString(SJ0.Q903(28320)) + SJ0.Q903(141104) + CalPoint.GeoPoint.Y.Value.ToString(SJ0.Q903(28320));
					}
					return _coostring;
				}
				set
				{
					// X and Y are cleared before parsing, so text that does not parse leaves the
					// point invalid and ParseResult reports it.
					_dirty = value != _coostring;
					CalPoint.GeoPoint.X = null;
					CalPoint.GeoPoint.Y = null;
					_coostring = value;

					if (IsWgs)
					{
						Coordinate val = null;

						// On success longitude goes to X and latitude to Y, and the cell text is
						// replaced by the standard formatting of the parsed coordinate.
						if (LanraVia.Geo.Coordinatesystems.TryParse(value, ref val))
						{
							CalPoint.GeoPoint.X = val.Longitude;
							CalPoint.GeoPoint.Y = val.Latitude;
							_coostring = LanraVia.Geo.Units.ToStringCoo(new LanraVia.Geo.Coordinate(CalPoint.GeoPoint.Y.Value, CalPoint.GeoPoint.X.Value));
						}
					}
					else
					{
						var val = LanraVia.Geo.Coordinatesystems.ParseNumbers(value);
						// Exactly two numbers are required: the first is X and the second is Y.
						// One number or three numbers leave the point unset.
						if (val.Count == 2)
						{
							CalPoint.GeoPoint.X = val[0];
							CalPoint.GeoPoint.Y = val[1];
							_coostring = value;
						}
					}
				}
			}

		}

		private CalPointGridItem SelectedPoint
		{
			get
			{
				return _grid.SelectedItem as CalPointGridItem;
			}
		}

		/// <summary>
		/// Rows are named with a running counter starting at 1, so three points give the names
		/// suffixed 1, 2 and 3. Each row takes its WGS mode from the checkbox at the moment it is
		/// built.
		/// </summary>
		private void FillGrid()
		{
			int counter = 0;
			var cali = _cali;
			var items = cali == null ? null : cali.CalibrationPoints.Select(p => { var calp = new CalPointGridItem(); calp.CalPoint = p; calp.Name = SJ0.Q903(185550) + (++counter).ToString(); calp.IsWgs = _chkPointsAreWgs.Value.Value; return calp; }).ToList();

			_grid.DataStore = null;
			_grid.DataStore = items;
		}

		/// <summary>
		/// All point editing needs both a map layer and the point-display checkbox. Delete, show
		/// and set also need a selected row. Tooltips are rewritten only when a row is selected.
		/// </summary>
		private void UpdateButtons()
		{
			var selitem = SelectedPoint;

			var ismaplayer = MapLayer != null;
			var pointsvisible = _chkCalpoints.Value.Value;

			_deleteButton.Enabled = ismaplayer && pointsvisible && selitem != null;
			_showButton.Enabled = ismaplayer && pointsvisible && selitem != null;
			_setButton.Enabled = ismaplayer && pointsvisible && selitem != null;
			_addButton.Enabled = ismaplayer && pointsvisible;
			_grid.Enabled = ismaplayer && pointsvisible;
			_chkPointsAreWgs.Enabled = ismaplayer && pointsvisible;
			if (selitem != null)
			{
				_deleteButton.ToolTip = string.Format(AppResources.CaliDeletePoint, selitem.Name);
				_showButton.ToolTip = string.Format(AppResources.CaliCenterPointMap, selitem.Name);
				_setButton.ToolTip = string.Format(AppResources.CaliSetPixelXy, selitem.Name);
			}
		}

		/// <summary>
		/// Rows that parse contribute empty strings, so the joined text consists only of separators
		/// when nothing fails; Trim removes whitespace from both ends of the result.
		/// </summary>
		private void UpdateParseStatus() => _statusPoints.Text = string.Join(SJ0.Q903(902), _grid.DataStore.Select(p => (p as CalPointGridItem).ParseResult).ToList()).Trim();

		#endregion

		private void CalmodePicker_OnNewValue(CalMode mode)
		{
			// BuiltIn mode allows only the datum choice and Custom mode allows only the full
			// parameter set.
			_paramsButton.Enabled = mode != CalMode.BuiltIn;
			_datumButton.Enabled = mode == CalMode.BuiltIn;
			_cali.CalMode = mode;
			NotifyChanged();
		}

		private async void DatumButton_Click(object sender, EventArgs e)
		{
			DialogEx dlgdatum;
			var paramscontrol = new ParamsControl(ParameterMode.Datums);
			// The dialog starts from the current parameters. okfunc, handed to the dialog, writes
			// the chosen source back into _cali and notifies listeners.
			paramscontrol.Value = new ProjParams { Source = _cali.ToProjParams() };
			var okfunc = new Action(() =>
			{
				_cali.SetProjParams(paramscontrol.Value.Source);
				NotifyChanged();
			});
			dlgdatum = new DialogEx(SJ0.Q903(185378), AppResources.CaliChooseHint1,
				paramscontrol.PickerControl, SJ0.Q903(144352), okfunc, true, true, false);
			dlgdatum.Size = new Eto.Drawing.Size(600, 500);
			dlgdatum.OnlyCloseButton();
			await dlgdatum.ShowModalAsync();
		}

		private async void ParamsButton_Click(object sender, EventArgs e)
		{
			// Same flow as DatumButton_Click, but the control offers every parameter instead of
			// datums only.
			var paramscontrol = new ParamsControl(ParameterMode.All);
			paramscontrol.Value = new ProjParams { Source = _cali.ToProjParams() };
			var okfunc = new Action(() =>
			{
				_cali.SetProjParams(paramscontrol.Value.Source);
				NotifyChanged();
			});
			DialogEx dlgparams = new DialogEx(SJ0.Q903(185394), AppResources.CaliChooseHint1, paramscontrol.PickerControl, SJ0.Q903(144352), okfunc, true, true, false)
			{ Size = new Eto.Drawing.Size(600, 500) };
			dlgparams.OnlyCloseButton();
			await dlgparams.ShowModalAsync();
		}

		private async void ReimportButton_Click(object sender, EventArgs e)
		{
			string filename;
			string file = MapSourceExtensions.GetMapPath(_mapex.Mark as MapItem, out filename);

			// An empty path means the map has no file to read again; the failure is shown on the
			// button together with the file name that was returned.
			if (string.IsNullOrEmpty(file))
			{
				_reimportButton.ReportProgress(filename, eReportStatus.Failed, 0);
				return;
			}

			try
			{
				// Parsing runs on a worker thread, with progress reported through the button. Any
				// exception is caught below and its message is shown as an error.
				MapItem newmap = await Task.Run(() => MapSourceFactory.FromFile(file, _reimportButton.ReportProgress));
				// Replaces _cali with the calibration of the newly read map, and the area is
				// copied onto the current map item. FillGrid must run before NotifyChanged,
				// otherwise the getter would copy the old grid rows into the new calibration.
				CalibrationInfo = newmap.Calibration;

				(_mapex.Mark as MapItem).SetArea(newmap.Area(0d));
				FillGrid();
				UpdateParseStatus();
				NotifyChanged();
				_reimportButton.ReportProgress(SJ0.Q903(13184), eReportStatus.Ok, 0);
			}
			catch (Exception ex2)
			{
				_reimportButton.ReportProgress(ex2.Message, eReportStatus.Error, 0);
			}
		}

		private void MapLayer_Disposed(object sender, EventArgs e)
		{
			_maplayer = null;
			_mapControl = null;
		}

		private async void ReadWorldfileButton_Click(object sender, EventArgs e)
		{
			var z = _mapex.Mark as MapItem;
			// The file dialog opens in the folder of the map file. The points are written onto the
			// map item, and FillGrid then reads them from _cali, which SetMap took from that
			// item's Calibration.
			string file = OpenFileDialogEx.OpenFileWithMemoryDialog(FileDialogPurpose.Unspecified, SJ0.Q903(185438), System.IO.Path.GetDirectoryName(z.Url), null);
			if (string.IsNullOrEmpty(file))
				return;
			Worldfile.ApplyCalPointsFromWorldfile(z, file);
			FillGrid();
			UpdateParseStatus();
			NotifyChanged();
		}

		private async void AddButton_Click(object sender, EventArgs e)
		{
			System.Tuple<double /*px*/, double /*py*/> px;
			if (!GetCursorPos(out px))
				return;

			// The prompt is prefilled with the text of an empty coordinate. Text that does not
			// parse, or an empty reply, ends the method without adding anything.
			Coordinate val = Coordinate.Empty;
			var z = await Ask.AskForName(string.Format(AppResources.CaliAddpointEnterCoo, px.Item1, px.Item2),
				LanraVia.Geo.Units.ToStringCoo(val));

			if (!LanraVia.Geo.Coordinatesystems.TryParse(z, ref val))
				return;

			// Create takes latitude before longitude, followed by the cursor pixel.
			CalibrationInfo.CalibrationPoint pt = CalibrationInfo.CalibrationPoint.Create(val.Latitude, val.Longitude, px.Item1, px.Item2);
			_cali.CalibrationPoints.Add(pt);

			FillGrid();
			UpdateParseStatus();
			NotifyChanged();

			// The new point is last in the list, so with three existing points it lands at index 3
			// and gets the counter 4.
			_grid.SelectRow(_cali.CalibrationPoints.Count - 1);
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			if (SelectedPoint == null)
				return;

			if (!Helper.MessageBoxShowOkCancel(string.Format(AppResources.AskDelete, SelectedPoint.Name), null, MessageBoxDefaultButton.OK))
				return;

			// Removal is by reference, which works because the grid items hold the same point
			// objects as _cali.
			_cali.CalibrationPoints.Remove(SelectedPoint.CalPoint);

			FillGrid();
			UpdateParseStatus();
			NotifyChanged();
		}

		private void SetButton_Click(object sender, EventArgs e)
		{
			System.Tuple<double /*px*/, double /*py*/> mappixel;

			if (!GetCursorPos(out mappixel))
				return;

			// The prompt reuses the tooltip that UpdateButtons wrote for the selected point, adds
			// a suffix and fills in the pixel values. The button is enabled only with a selection,
			// so selitem is set.
			string text = _setButton.ToolTip + SJ0.Q903(144666);
			var selitem = SelectedPoint;
			if (!Helper.MessageBoxShowOkCancel(string.Format(text, mappixel.Item1, mappixel.Item2), null, MessageBoxDefaultButton.OK))
				return;

			selitem.CalPoint.MapPoint.X = mappixel.Item1;
			selitem.CalPoint.MapPoint.Y = mappixel.Item2;

			FillGrid();    // shows coos as well, cool.

			UpdateParseStatus();
			NotifyChanged();
		}

		private void ShowButton_Click(object sender, EventArgs e)
		{
			// Reads the field, not MapLayer, so a click never creates a map window; the point's
			// pixel position is converted to a map location before centering.
			if (_maplayer == null)
				return;
			var scrn = MapSourceExtensions.PxToLocation(_maplayer, SelectedPoint.CalPoint.MapPoint);
			if (scrn != null)
				_mapControl.Center = scrn;
		}

		#region events

		private void Grid_CellEdited(object sender, GridViewCellEventArgs e)
		{
			if (e.Item is CalPointGridItem)
			{
				// Only edits that changed the text raise a notification, so leaving a cell
				// unchanged stays silent.
				if ((e.Item as CalPointGridItem).CheckAndResetDirty())
				{
					UpdateParseStatus();
					NotifyChanged();
				}
			}
		}
		private void Grid_SelectionChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}
		private void Grid_CellDoubleClick(object sender, GridCellMouseEventArgs e)
		{
			// A double-click on the first two columns does the same as the Show button, under the
			// same enable rules; other columns are left alone.
			if (e.Column == 0 || e.Column == 1)
			{
				if (_showButton.Enabled)     // show button enabled? yes then: Do it
				{
					_showButton.PerformClick();
				}
			}
		}

		private void ChkPointsAreWgs_OnNewValue(Eto.Forms.Control a)
		{
			// Rebuilding the grid passes the new WGS flag to every row so that CooString formats
			// for the new mode; NotifyChanged then stores the flag in _cali through the getter.
			FillGrid(); // Update the calpoint's coordinates
			NotifyChanged();
		}
		private void ChkCalpoints_OnNewValue(Eto.Forms.Control a)
		{
			// Without a map window, turning point display on is refused with a hint and the box is
			// unchecked again; turning it off only refreshes the buttons.
			if (MapLayer == null)
			{
				if (_chkCalpoints.Value.Value)
				{
					Helper.Message(AppResources.CaliHint2, MessageBoxType.Information);
					_chkCalpoints.Value = false;
					return;
				}

				UpdateButtons();
				return;
			}

			// The flag is stored on _mapex and then pushed to the layer so that the map redraws
			// its calibration points.
			_mapex.ShowCalpoints = _chkCalpoints.Value.Value;
			MapLayer.ApplyChange(_mapex, WhatsChanging.ShowCalpoints);
			UpdateButtons();
		}

		#endregion
	}
}
