/*
 * Keeps the globe's my-location and cursor marks in step with the coordinates assigned to them,
 * passes their data to the dashboard, and builds the context menus for the cursor and for marks
 * found under the mouse. Setting MyLocation to null removes its mark; the first non-null value
 * creates the mark, and later values only move it. Setting GeoCursor moves the cursor mark,
 * refreshes the dashboard with the distance from my-location, and highlights a nearby mark.
 * ShowMarksMenu acts on a single found mark directly and otherwise offers each valid mark as a
 * menu item that runs the same action.
 */
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System;
using System.Linq;
using LanraVia.Helper;
using SylaNor.Maps.World.Shape;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SylaNor.Maps.World;
using SylaNor.Maps.Dashboard;
using BelviVo;
using Eto.Forms;
using Eto;

namespace SylaNor.Maps.World
{
	public partial class WorldGlobeOGL : IMapControlQvx1
	{

		public LanraVia.Geo.Coordinate MyLocation
		{
			set {
				// A null value removes an existing mark, refreshes the view and drops the
				// reference, so the next non-null value creates a new mark.
				if (value == null) {
					if (_myLocationMark != null) {
						_wpsLayer.MapmarksRenderer.RemoveMarks(_myLocationMark);
						QvxApp.MapsManager.NotifyRenderLoop();
						dhv?.Invoke();
						_myLocationMark = null;
					}
					return;
				}

				if (_myLocationMark == null) {

					_myLocationMark = StandardMaps.CreateMyLocationMark();

					_wpsLayer.MapmarksRenderer.AddMark(_myLocationMark, true, true);
					RequestRenderLoop(eRenderLoopFlags.Render);
					dhv?.Invoke();
				}

				(_myLocationMark.Mark as LanraVia.Db.IMarkPoint).Coordinate = value;

				// Both elements get the same mark, so the current position and the instructions
				// refresh together.
				_mapDashboard.SetData(DashElement.NaviCurrent, _myLocationMark);
				_mapDashboard.SetData(DashElement.NaviInstructions, _myLocationMark);

				RequestRenderLoop(eRenderLoopFlags.Render);
			}
		}

		/// <summary>
		/// Null until a location has been set; the dashboard uses it as the reference point for the
		/// cursor distance.
		/// </summary>
		LanraVia.Geo.Coordinate MyLocForCursordist {
			get {
				if (_myLocationMark != null)
					return ((LanraVia.Db.IMarkPoint)_myLocationMark.Mark).Coordinate;
				return null;
			}
		}

		public LanraVia.Geo.Coordinate GeoCursor {
			get {
				return _geoCursor;

			}
			set {
				// Runs before _geoCursor is overwritten, so the interpolation still sees the
				// previous cursor in that field.
				GeoCursorInterpolate(value);

				_geoCursor = value;

				(_cursorMark.Mark as LanraVia.Db.IMarkPoint).Coordinate = value;

				// Null when nothing was found under the mouse.
				_firstMarkAtCursor = _objectsUnderMouse._found?.FirstOrDefault();

				_mapDashboard.SetData(DashElement.Cursor, _geoCursor, _geoMouse, Level, _cursorMark.Mark, MyLocForCursordist);

				if (dhv!=null)
					dhv();

				// The search radius follows the zoom level: at 0.001 degrees per pixel it is 0.02
				// degrees.
				StandardMaps.HighlightMarkAt(_geoCursor, ResolutionDegreePerPixel * 20d);
			}
		}


		void ShowConxteMenuOnWorld(object sender)
		{
			if (GeoCursor == null)
				return;

			var menu = new BelviVo.UI.ContextMenuEx();
			ShowMenu(menu.Items);

			// Tour-planning items are added only when ProcessPopup returns false.
			if (!DrawInMap.ProcessPopup(menu.Items, GeoCursor.ToWp(QvLoc.Resources.Resources3.r0073), false, true))
				BelviVo.Planning.TourPlanning.AddContextMenuItems(menu.Items, GeoCursor.ToWp(QvLoc.Resources.Resources3.r0073), ReportProgress);

			menu.Show(null);
		}

		void ShowMenu(MenuItemCollection menuitems)
		{
			BelviVo.UI.PopupMenuCommandEx resetShowCursorCommand = null;

			menuitems.Add(QvxApp.MapsManager.Active.ShowCursorCommand.CreateMenuItem());
			menuitems.Add(QvxApp.MapsManager.Active.NewToolMenu());
			menuitems.Add(QvxApp.MapsManager.Active.SaveCursorCommand.CreateMenuItem());
			menuitems.Add(QvxApp.MyLocationManager.GotoCursorCommand.CreateMenuItem());

			{
				var resetShowCursorCommand0 = new BelviVo.UI.PopupMenuCommandEx(CopyCursorCoordinates);
				resetShowCursorCommand0.FromStringResources(QvLoc.Resources.Resources7.r0927);
				resetShowCursorCommand0.Image = BelviVo.UI.Icons.IconFactory.GetToolbarIcon(Wj.SJ0.Q903(20298));
				resetShowCursorCommand = resetShowCursorCommand0;
				menuitems.Add(resetShowCursorCommand);
			}
		}

		void CopyCursorCoordinates(object a, System.EventArgs b)
		{
			QvxApp.Clipboard.Text = GeoCursor.ToString();
		}


		/// <summary>
		/// Rejects waypoint marks that have no base waypoint, and any mark flagged Removed.
		/// </summary>
		bool IsValidMark(LanraVia.Db.IMarkEx mark)
		{
			if (mark is DbWaypointMark wpt && wpt.WptBase == null)
				return false;

			if (LanraVia.HelperX.IsFlagSet((int)mark.Mark.Flags, (int)DbWaypoint.WaypointFlag.Removed))
				return false;

			return true;
		}

		void ShowMarksMenu(LanraVia.Geo.Coordinate point, List<LanraVia.Db.IMarkEx> foundMarks)
		{
			// A Temp-flagged waypoint opens the mark editor, and any other waypoint opens
			// edit-select. Any other mark is selected, shown on the dashboard, zoomed to if the
			// selection is not null, and the view is invalidated.
			System.Action<LanraVia.Db.IMarkEx> itemmenu = (mark) => {
				if (mark is LanraVia.Db.WaypointEx wpx) {
					if (LanraVia.HelperX.IsFlagSet(wpx.Mark.Flags, (int)DbWaypoint.WaypointFlag.Temp)) {
						QvXLib.MapMarkEditForm.EditMark(QvxApp.MainWindow, wpx, false, false);

					}
					else {
						var pm = wpx.Mark;
						QvXLib.MapMarkEditForm.EditSelectMark(QvxApp.MainWindow, pm, null);
					}

					return;
				}
				else {
					var selectedMark = _objectsUnderMouse.SelectMark(QvxApp.MapsManager.Active, mark);
					_mapDashboard.GpsPosSetTo(selectedMark);
					if (selectedMark != null)
						ZoomToMark(selectedMark);

					OnInvalidate();
				}

				return;
			};

			// Waypoints and non-removed waypoint marks take priority; if there are none, the
			// original list stays.
			var marks2 = foundMarks.Where(mark => mark is LanraVia.Db.WaypointEx
				|| (mark is DbWaypointMark wsd && wsd.WptBase != null && !LanraVia.HelperX.IsFlagSet(wsd.WptBase.Flags, (int)DbWaypoint.WaypointFlag.Removed))).ToList();
			if (marks2.Count > 0)
				foundMarks = marks2;

			// CheckMapObjects fills the list in place from the mouse position.
			if (foundMarks.Count == 0) {
				_objectsUnderMouse.CheckMapObjects(_geoMouse, foundMarks);
			}

			// With exactly one mark, no menu is shown, and an invalid mark does nothing.
			if (foundMarks.Count == 1) {
				if (IsValidMark(foundMarks[0]))
					itemmenu(foundMarks[0]);
				return;
			}

			var menus = new BelviVo.UI.ContextMenuEx();
			foreach (var mark in foundMarks) {
				if (IsValidMark(mark)) {
					var bit = BelviVo.QvxApp.StyleFactory.GetBitmap(mark.Mark as LanraVia.Db.IMarkStyle);

					var bit2 = bit != null ? new Eto.Drawing.Bitmap(bit) : null;
					var item = new ButtonMenuItem { Text = mark.Mark.Name, Tag = mark, Image = bit2 };
					// Each handler captures its own loop mark, so a click acts on the mark shown
					// in that item.
					item.Click += (o, e) => {
						itemmenu(mark);
					};

					menus.Items.Add(item);
				}
			}

			menus.ShowItems(QvxApp.MapsManager.Active);
			return;
		}

		/// <summary>
		/// True only for a visible layer other than the waypoint layer.
		/// </summary>
		bool IsOtherActiveLayer(Wj.FbB layer)
		{
			if (!layer.Visible)
				return false;

			return !ReferenceEquals(layer, _wpsLayer);
		}


		#region MapSource loader / Init

		void SetCurrentMapDetail(LanraVia.Geo.LocationArea details)
		{	
			CurrentMapDetail = details;
		}

		double GetResolution(LanraVia.Geo.LocationArea details)
		{
			// The resolution is measured at the current Center.
			return details.Projection.ResolutionAt(Center);
		}

		#endregion


	}
}
