/*
 * Wraps one map view in a table layout with a grouped toolbar, and forwards selection updates,
 * drag-and-drop and multi-map commands to the map control held in _mapControlQvm3. CreateToolbar
 * builds the buttons, passes this instance to the draw manager of the map form, and then applies
 * the toolbar visibility settings; UpdateFromSettings can be called again later to re-apply them.
 * Drops, downloaded files, imports and newly created marks all end in AddSelectionNow. Many
 * actions first make this instance the active map in QvxApp.MapsManager, and the multi-map actions
 * loop over every map the manager enumerates.
 */
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.DragDrop;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Localization;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Map;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using BelviVo.Settings;
using BelviVo.Import;
using SylaNor.Maps;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
	public class MapControlWithToolbar : TableLayout, IControl, ICancelPossible, IDragDrop
	{
		/// <summary>
		/// Internal so that peer instances can reach each other's map control: SetCursorInAllMaps
		/// and ShowMarksInAllMaps write to other maps, and DropSelection removes from the active
		/// map's control.
		/// </summary>
		internal IMapControlQvm3 _mapControlQvm3;
		/// <summary>
		/// Used for focus, the active flag and render requests; DropSelection reads GeoMouse from
		/// the active map's instance of this field.
		/// </summary>
		IMapControlQvx1 _world;
		public int UniqueId { get; private set; }
		Button _mapButton;
		public StatusButtonEx SaveCursorCommand;
		public StatusButtonEx ShowCursorCommand;
		public CheckButtonEx Globe3DCheckButton;
		public WrappingGroupedButtonToolbar Toolbar;
		/// <summary>
		/// Data types accepted when files are dropped; used both as the filter in DropAllowFiles
		/// and as the allowed types passed to the import dialog.
		/// </summary>
		List<eDatatypes> _dtsAllowOpen;

		#region Public functions
		public void SetFocus()
		{
			_world.SetFocus();
		}

		public void ActiveChanged(bool active)
		{
			// The render request follows the flag change so the map is redrawn in its new active
			// or inactive state; the map button text is grayed when inactive.
			_world.Active = active;
			_world.RequestRenderLoop(eRenderLoopFlags.Render);
			_mapButton.TextColor = active ? Colors.Black : Colors.Gray;
			QvxApp.MapsManager.UpdateProjectManager();
		}

		public async Task Init(UID content)
		{
			// A null content starts from the empty world map; otherwise the mark is created from
			// the UID and the out string is discarded.
			IMarkEx map = StandardMaps.EmptyWorld;
			if (content != null)
				map = QvxApp.DatabaseFactory.CreateFromUid(content, out string _);
			await _mapControlQvm3.AddMark(map);
		}

		/// <summary>
		/// Takes the first loaded MAPEX mark; when none is loaded, FirstOrDefault passes null to
		/// UID.Create.
		/// </summary>
		public UID Content => UID.Create(_mapControlQvm3.GetLoadedMarks(eDatatypes.MAPEX).FirstOrDefault());

		public string Title
		{
			get
			{
				return _mapButton.Text;
			}
			set
			{
				_mapButton.Text = value;
			}
		}

		public int Order { get; set; }

		public void Close()
		{
			_mapControlQvm3.Close();
		}
		#endregion

		public List<IMarkEx> GetLoadedMarks(eDatatypes dbtype)
		{
			return _mapControlQvm3.GetLoadedMarks(dbtype);
		}

		/// <summary>
		/// For point marks only their parent is redrawn, because deleting them changes it. All other
		/// marks are removed from the map.
		/// </summary>
		public async Task UpdateAfterDelete(Selection selection)
		{
			// Removals are collected so that all non-point marks go to RemoveSelection in one
			// awaited call, while each parent update happens immediately inside the loop.
			Selection removeSelection = new Selection();
			foreach (IMarkEx mark in selection)
			{
				if (mark is IMarkPointEx)
					_mapControlQvm3.UpdateMark(DbHelper.GetParent(mark), WhatsChanging.EVERYTHING);
				else
					removeSelection.Add(mark);
			}
			await _mapControlQvm3.RemoveSelection(removeSelection);
		}

		public async Task UpdateAfterChange(Selection selection, Control controlSender, WhatsChanging whatschanging)
		{
			// Point marks are replaced by their parent, so two points of the same parent both add
			// that parent to newSel before a single UpdateMarks call.
			Selection newSel = new Selection();
			foreach (IMarkEx s in selection)
			{
				if (s is IMarkPointEx)
					newSel.Add(DbHelper.GetParent(s));
				else
					newSel.Add(s);
			}
			_mapControlQvm3.UpdateMarks(newSel, whatschanging);
		}

		public async Task UpdateAfterNew(Selection selection, bool markZoom)
		{
		}

		/// <summary>
		/// Fetches the map form through PerformCommand and asks it for a render pass flagged as a
		/// units change.
		/// </summary>
		public async Task UpdateAfterUnitsChange()
		{
			(_mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1).RequestRenderLoop(eRenderLoopFlags.UnitsChanged);
		}

		#region Maptoolbar functions
		/// <summary>
		/// _mapControlQvm3 must already be set, because the globe button reads its Worldmode and
		/// the draw manager is fetched through it. Toolbar must be built before UpdateFromSettings
		/// runs at the end.
		/// </summary>
		void CreateToolbar()
		{
			_mapButton = ToolbarExExtensions.CreateButton(Wj.SJ0.Q903(142092), Wj.SJ0.Q903(142110), Wj.SJ0.Q903(130692), Wj.SJ0.Q903(142152));
			_mapButton.Click += OnMapButtonClick;

			SaveCursorCommand = new StatusButtonEx(OnSaveCursorClick)
			{
				Text = AppResources.AppBarSaveText + Wj.SJ0.Q903(142166),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142184), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(20640),
				AllowedInitially = Wj.Qjd.EditInMap
			};

			ShowCursorCommand = new StatusButtonEx(OnShowCursorClick)
			{
				Text = AppResources.CursorCenter + Wj.SJ0.Q903(142210)
			};

			StatusButtonEx zoomWindowSelection = new StatusButtonEx(OnZoomWindowSelectionClick)
			{
				ToolTip = Wj.SJ0.Q903(142224) + AppResources.TextWindowSelection,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142238), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx zoomoriginal = new StatusButtonEx(OnZoomOriginalClick)
			{
				ToolTip = AppResources.ZoomOriginal + Wj.SJ0.Q903(1152),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(1166), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx zoomout = new StatusButtonEx(OnZoomOutClick)
			{
				ToolTip = AppResources.ZoomIn + Wj.SJ0.Q903(142270),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(130716), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx zoom = new StatusButtonEx(OnZoomInClick)
			{
				ToolTip = AppResources.ZoomIn + Wj.SJ0.Q903(142284),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(130752), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx mapzoom = new StatusButtonEx(OnZoomMapClick)
			{
				ToolTip = AppResources.ZoomMap + Wj.SJ0.Q903(1198),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(1212), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx zoommarked = new StatusButtonEx(OnZoomMarksClick)
			{
				ToolTip = AppResources.ZoomMarks + Wj.SJ0.Q903(142298),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142312), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(1186)
			};
			StatusButtonEx layers = new StatusButtonEx(OnLayersClick)
			{
				ToolTip = Wj.SJ0.Q903(142336),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142380), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142414),
				AllowedInitially = Wj.Qjd.OnlyQvNotEr
			};
			StatusButtonEx maptypes = new StatusButtonEx(OnMapTypesClick)
			{
				ToolTip = Wj.SJ0.Q903(142426),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142474), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142414),
				AllowedInitially = Wj.Qjd.OnlyQvNotEr
			};

			Globe3DCheckButton = new CheckButtonEx(OnGlobeChanged, AppResources.SettingGlobe, Keys.None, Wj.SJ0.Q903(142502), Wj.SJ0.Q903(142516), Wj.Qjd.None);
			// The globe button starts checked only when the map is already in globe mode.
			Globe3DCheckButton.CheckButton(_mapControlQvm3.Worldmode == Worldmodes.Globe);

			// The draw manager's editing buttons are added to the same toolbar below, and it
			// receives this instance through CommandHandlerInitialisieren.
			DrawManager drawManager = (_mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1).DrawInMap;
			drawManager.CommandHandlerInitialisieren(this);

			GoogleEarth googleEarth = new GoogleEarth(_mapControlQvm3);

			StatusButtonEx recentmaps = new StatusButtonEx(OnRecentMapsClick)
			{
				Text = AppResources.RecentItems + Wj.SJ0.Q903(346),
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142528), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142558),
				AllowedInitially = Wj.Qjd.OnlyQvNotEr
			};
			StatusButtonEx automap = new StatusButtonEx(OnAutomapClick)
			{
				Text = Resources7.r3426 + Wj.SJ0.Q903(346),
				ToolTip = Resources7.r3426 + Wj.SJ0.Q903(142570),
				Shortcut = Keys.F10,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142584), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142558)
			};
			new StatusButtonEx(OnCursorSetAllMapsClick)
			{
				Text = AppResources.CursorSetAllMaps,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142606), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142644),
				AllowedInitially = Wj.Qjd.OnlyQvNotEr
			};
			new StatusButtonEx(OnShowMarksInAllMapsClick)
			{
				Text = Resources7.r0143,
				Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142652), 0, 2),
				ToolbarGroup = Wj.SJ0.Q903(142644),
				AllowedInitially = Wj.Qjd.OnlyQvNotEr
			};

			// The order of this list is the order in which the controls are handed to the toolbar.
			List<Control> controls = new List<Control>
			{
				_mapButton, maptypes.Button, layers.Button, recentmaps.Button, automap.Button, zoomoriginal.Button, zoomout.Button, zoom.Button, mapzoom.Button, zoomWindowSelection.Button, zoommarked.Button, SaveCursorCommand.Button,
				drawManager.DrawAppendCommand.Button, drawManager.DrawMoveCommand.Button, drawManager.DrawInsertCommand.Button, drawManager.DrawDeleteCommand.Button, drawManager.DrawCutCommand.Button,
				drawManager.DrawJoinCommand.Button, drawManager.DrawSelectionCommand.Button, drawManager.DrawMagnetCommand.Button,
				googleEarth.ExportCursor.Button, googleEarth.ExportMarks.Button, googleEarth.ImportView.Button
			};
			Toolbar = new WrappingGroupedButtonToolbar(0.85f, controls.ToArray());

			UpdateFromSettings();
		}

		/// <summary>
		/// Each toolbar group is shown or hidden by its own setting; the map-default setting
		/// governs two groups.
		/// </summary>
		public void UpdateFromSettings()
		{
			ToolbarSettings toolbars = QvxApp.Settings.Toolbars;
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(142414), toolbars.MapDefault);
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(142558), toolbars.MapDefault);
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(1186), toolbars.MapZoom);
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(20640), toolbars.MapEdit);
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(142684), toolbars.MapGoogleEarthToolbar);
			Toolbar.ShowSectionOnly(Wj.SJ0.Q903(142644), toolbars.MapMultimapToolbar);
		}

		public MenuItem NewToolMenu()
		{
			// Enabled is evaluated once, when the menu item is built: it is enabled only if the
			// manager holds more than one map at that moment.
			var menuItem = new Command(OnCursorSetAllMapsMenuClick)
			{
				MenuText = AppResources.CursorSetAllMaps,
				ToolTip = AppResources.CursorSetAllMaps,
				Enabled = QvxApp.MapsManager.Count > 1
			};
			return menuItem.CreateMenuItem();
		}

		void SetCursorInAllMaps()
		{
			QvxApp.MapsManager.Active = this;
			// Without a cursor nothing is copied, but this map has already been made active.
			if (_mapControlQvm3.CursorLocation == null)
				return;
			// The loop also visits this map, which just re-centers it on its own cursor; every
			// other map gets the same cursor and is centered on it.
			foreach (MapControlWithToolbar map in QvxApp.MapsManager)
			{
				map._mapControlQvm3.CursorLocation = _mapControlQvm3.CursorLocation;
				map._mapControlQvm3.Center = _mapControlQvm3.CursorLocation;
			}
		}

		void ShowMarksInAllMaps()
		{
			QvxApp.MapsManager.Active = this;
			// Waypoints, tracks and routes are read once from this map and added as three separate
			// selections to each other map; the AddSelection calls are not awaited.
			List<IMarkEx> waypoints = _mapControlQvm3.GetLoadedMarks(eDatatypes.WAYPOINTEX);
			List<IMarkEx> tracks = _mapControlQvm3.GetLoadedMarks(eDatatypes.TRACKEX);
			List<IMarkEx> routes = _mapControlQvm3.GetLoadedMarks(eDatatypes.ROUTEEX);
			foreach (MapControlWithToolbar map in QvxApp.MapsManager)
			{
				if (map != this)
				{
					map._mapControlQvm3.AddSelection(new Selection(waypoints));
					map._mapControlQvm3.AddSelection(new Selection(tracks));
					map._mapControlQvm3.AddSelection(new Selection(routes));
				}
			}
		}

		/// <summary>
		/// Makes this map active, then centers on the cursor if one is set.
		/// </summary>
		void CenterToCursor()
		{
			QvxApp.MapsManager.Active = this;
			if (_mapControlQvm3.CursorLocation == null)
				return;
			_mapControlQvm3.Center = _mapControlQvm3.CursorLocation;
		}

		/// <summary>
		/// Makes this map active and opens the new-mark dialog at the cursor; with no cursor it
		/// only changes the active map.
		/// </summary>
		void NewMarkAtCursor()
		{
			QvxApp.MapsManager.Active = this;
			if (_mapControlQvm3.CursorLocation == null)
				return;
			NewMarkAt(_mapControlQvm3.CursorLocation);
		}

		/// <summary>
		/// Builds a waypoint at the coordinate, turns an altitude of -1 into 0, assigns the default
		/// view model and category, and opens the detail dialog; OnNewMarkCreated receives the
		/// result and adds it to the current view.
		/// </summary>
		public void NewMarkAt(Coordinate coordinate)
		{
			Action<Selection> onCreated = OnNewMarkCreated;
			var waypoint = coordinate.ToWp(Wj.SJ0.Q903(130970));
			if (waypoint.Alt == -1d)
				waypoint.Alt = 0d;
			WaypointEx mark = new WaypointEx(waypoint, (ViewModel)null);
			DefaultTables.AssignDefaultViewmodelAndCat(mark);
			QvxApp.XplorerManager.InfoDialogs.CreateDetail(mark, onCreated, AppResources.NewMarkHintCursor, null, null, null);
		}
		#endregion

		#region Add / update selection
		/// <summary>
		/// Async void: callers cannot await it, and the map add may still be running when they
		/// continue. A single project is handed to the manager instead of being drawn.
		/// </summary>
		public async void AddSelectionNow(Selection selection, MapSettings.ShowInMapParameters parameter)
		{
			try
			{
				if (selection.IsSingleProject)
				{
					QvxApp.MapsManager.CreateAndSetProject(selection.MarkExFirstItem as ProjectEx);
					return;
				}

				QvxApp.MainWindow.ShowMapIfHidden();
				bool hasBaseMap = (bool)_mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.HasBaseMap);
				foreach (IMarkEx mark in selection)
				{
					// Marks still on layer 0 move to layer 1 when the map already has a base map
					// or the overlay window is requested, so only a replaced main map keeps layer
					// 0.
					if (mark.Mark.Layer == 0 && (hasBaseMap || parameter.WhichWin == MapSettings.ShowInMapParameters.WhichWinEnum.CurrentOverlay))
						mark.Mark.Layer = 1;
				}

				// Captured before anything is added, so that a main-map replacement without
				// another zoom rule can restore the view the user had.
				LocationArea previousDetail = _mapControlQvm3.CurrentVisibleMapDetail;
				if (parameter.ReplaceMainmap)
				{
					// The main map is the first mark whose type is exactly LanraVia.Db.Map; subclasses
					// do not match. nVB is called even when none is found, so it gets null.
					IMarkEx mainMap = selection.Find(s => s.Mark.GetType() == typeof(LanraVia.Db.Map));
					if (mainMap != null)
						mainMap.Mark.Layer = 0;
					QvxApp.MapsManager.AddToRecent(mainMap);
				}
				// Only a single track, route or waypoint is added to the recent list here.
				if (selection.IsSingleTrack || selection.IsSingleRoute || selection.IsSingleWp)
					QvxApp.MapsManager.AddToRecent(selection.MarkExFirstItem);

				// The add runs on a thread-pool task and is awaited, so the zoom below runs after
				// the marks are loaded.
				await Task.Run(async () => await _mapControlQvm3.AddSelection(selection));

				// The first matching rule wins: Extent zooms to the selection's bounding box;
				// Current keeps the view and only re-centers on the start point when the view and
				// the bounding box do not intersect; then an explicit detail for new maps; then
				// the saved view when the main map was replaced.
				if (parameter.InitialZoom == MapSettings.ShowInMapParameters.InitialZoomEnum.Extent)
					_mapControlQvm3.CurrentVisibleMapDetail = selection.BoundingBox;
				else if (parameter.InitialZoom == MapSettings.ShowInMapParameters.InitialZoomEnum.Current)
				{
					if (!_mapControlQvm3.CurrentVisibleMapDetail.IsIntersecting(selection.BoundingBox))
						_mapControlQvm3.Center = selection.Startpoint;
				}
				else if (parameter.MapDetalForNewMap != null)
					_mapControlQvm3.CurrentVisibleMapDetail = parameter.MapDetalForNewMap;
				else if (parameter.ReplaceMainmap)
					_mapControlQvm3.CurrentVisibleMapDetail = previousDetail;
			}
			catch (Exception)
			{
			}
		}
		#endregion

		public void ShowDebugTiles(bool show)
		{
			if (show)
				_mapControlQvm3.AddMark(StandardMaps.DebugTileInfo);
			else
				_mapControlQvm3.RemoveMark(StandardMaps.DebugTileInfo);
		}

		public void Resume()
		{
			_mapControlQvm3.Resume();
		}

		#region Drag and drop
		/// <summary>
		/// Drops are never inserted at a position in this control.
		/// </summary>
		bool IDragDrop.AllowInsert => false;

		DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx target, DropAction action)
		{
			// A selection dragged from a map may not be dropped back while this map is the active
			// one; onto any other map, Copy stays Copy and every other action becomes Move.
			if (selection.Creator == SelectionCreator.Map)
			{
				if (QvxApp.MapsManager.Active.Equals(this))
					return DropAction.None;
				if (action == DropAction.Copy)
					return DropAction.Copy;
				return DropAction.Move;
			}
			if (selection.IsBasicDatabaseMark)
				return DropAction.Link;
			if (selection.IsCategories)
				return DropAction.Link;
			// Any other selection must come from cloud, FTP or files and its files must match
			// waypoint content, otherwise the drop is refused.
			if (!selection.IsCloudOrFtpOrFile)
				return DropAction.None;
			if (!Filetypes.MatchContent(selection.Filenames, new List<eDatatypes> { eDatatypes.WAYPOINTEX }))
				return DropAction.None;
			return DropAction.Link;
		}

		DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx target)
		{
			// Files are refused unless the QvxApp.ActualVersion check passes, and then only when
			// their content matches _dtsAllowOpen.
			if (!QvxApp.ActualVersion.y1hd(Wj.Qjd.PM))
				return DropAction.None;
			if (!Filetypes.MatchContent(files, _dtsAllowOpen))
				return DropAction.None;
			return DropAction.Link;
		}

		async Task IDragDrop.DropSelection(Selection sourceselection, IMarkEx target, DropAction pasteaction, int index)
		{
			// Remote and file selections are downloaded into the downloads folder;
			// OnFilesDownloaded then hands the local files to DropFiles.
			if (sourceselection.IsCloudOrFtpOrFile)
			{
				ExternalData.Download(sourceselection, QvxApp.DownloadsDir, OnFilesDownloaded);
				return;
			}

			// For a move, the marks are first removed from the active map, which is the map the
			// drag started from.
			if (sourceselection.Creator == SelectionCreator.Map && pasteaction == DropAction.Move)
				await QvxApp.MapsManager.Active._mapControlQvm3.RemoveSelection(sourceselection);

			// Marks without coordinates get the mouse position of the active map. AddSelectionNow
			// is not awaited, so the explorer updates below may start before the map add finishes;
			// they run only if a coordinate was actually applied.
			bool coordinateApplied = sourceselection.ApplyCoordinateIfEmpty(QvxApp.MapsManager.Active._world.GeoMouse);
			AddSelectionNow(sourceselection, DropParameters());
			if (!coordinateApplied)
				return;

			foreach (XplorerControlWithToolbar xplorer in QvxApp.XplorerManager)
				await xplorer.UpdateAfterChange(sourceselection, this, WhatsChanging.EVERYTHING);
		}

		/// <summary>
		/// Null or empty file lists return at once; otherwise files go through the import dialog,
		/// and a null or empty result adds nothing.
		/// </summary>
		public async Task DropFiles(string[] files, IMarkEx target)
		{
			if (files == null || files.Length == 0)
				return;
			Selection source = await ImportDialogs.ImportFiles(files, _dtsAllowOpen, null);
			if (source != null && source.Count > 0)
				AddSelectionNow(source, DropParameters());
		}

		/// <summary>
		/// Chooses between the extent-zoom and keep-current-view drop parameters according to the
		/// ZoomMarkAfterDrop setting.
		/// </summary>
		internal MapSettings.ShowInMapParameters DropParameters()
		{
			if (QvxApp.Settings.Maps.ZoomMarkAfterDrop)
				return MapSettings.ShowInMapParameters.JustAddToMapExtent;
			return MapSettings.ShowInMapParameters.JustAddToMapCurrent;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Focus on the map view makes this instance the active map.
		/// </summary>
		void OnWorldGotFocus(object sender, EventArgs e)
		{
			QvxApp.MapsManager.Active = this;
		}

		void OnMapButtonClick(object sender, EventArgs e)
		{
			QvxApp.MapsManager.ShowContextMenu(this, _mapButton);
		}

		void OnSaveCursorClick(object sender, EventArgs e)
		{
			NewMarkAtCursor();
		}

		void OnShowCursorClick(object sender, EventArgs e)
		{
			CenterToCursor();
		}

		/// <summary>
		/// The zoom handlers differ only in the constant written to the map control's Zoom
		/// property.
		/// </summary>
		void OnZoomWindowSelectionClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = 995f;
		}

		void OnZoomOriginalClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = 1f;
		}

		void OnZoomOutClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = 1001f;
		}

		void OnZoomInClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = 999f;
		}

		void OnZoomMapClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = 0f;
		}

		void OnZoomMarksClick(object sender, EventArgs e)
		{
			_mapControlQvm3.Zoom = -1f;
		}

		void OnLayersClick(object sender, EventArgs e)
		{
			MoreLayer.emd(sender as Control, _mapControlQvm3);
		}

		void OnMapTypesClick(object sender, EventArgs e)
		{
			MoreLayer.Ems(sender as Control, _mapControlQvm3);
		}

		/// <summary>
		/// The setting is stored first, and the world mode is then read back from
		/// OpenNewMapWorldmode, not taken directly from the bool.
		/// </summary>
		void OnGlobeChanged(bool globe)
		{
			QvxApp.Settings.Maps.ShowInMap.Globe = globe;
			_mapControlQvm3.Worldmode = QvxApp.Settings.Maps.ShowInMap.OpenNewMapWorldmode;
		}

		void OnRecentMapsClick(object sender, EventArgs e)
		{
			QvxApp.MapsManager.Active = this;
			QvxApp.MapsManager.ShowRecent();
		}

		async void OnAutomapClick(object sender, EventArgs e)
		{
			// This map is made active before the automap is shown.
			QvxApp.MapsManager.Active = this;
			await Automap.ShowInMap(Automap.WhatMap.All);
		}

		void OnCursorSetAllMapsClick(object sender, EventArgs e)
		{
			SetCursorInAllMaps();
		}

		void OnShowMarksInAllMapsClick(object sender, EventArgs e)
		{
			ShowMarksInAllMaps();
		}

		void OnCursorSetAllMapsMenuClick(object sender, EventArgs e)
		{
			SetCursorInAllMaps();
		}

		/// <summary>
		/// New marks are added without changing the current view.
		/// </summary>
		void OnNewMarkCreated(Selection selection)
		{
			AddSelectionNow(selection, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
		}

		/// <summary>
		/// Async void; forwards the downloaded local files to DropFiles with no target mark.
		/// </summary>
		async void OnFilesDownloaded(List<string> downloadedfiles)
		{
			await DropFiles(downloadedfiles.ToArray(), null);
		}
		#endregion
	}
}
