/*
 * Builds and runs the application's main window: it restores the saved window bounds and panel
 * layout, creates the shared commands, places them in a two-part wrapping toolbar and in the menu
 * bar, and adds a status bar. CreateGui must create the commands before the menu and toolbar,
 * because both read the command fields. After loading, PostLoadActions restores the center mode
 * and the saved panel contents. On closing, the bounds, splitter state and center mode are written
 * back to the settings. The center area switches among database, map and combined modes through
 * SetContainer, and the Fullscreen property hides the window chrome and later restores the earlier
 * visibilities and window state.
 */
using Eto;
using Eto.Forms;
using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelviVo.Packages;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Icons;
using BelviVo.Live;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.Update;
using BelviVo.Import;
using BelviVo.UI.Controls;
using BelviVo.Search;
using BelviVo.Gps;
using BelviVo.UI.Xplorer;
using ZensaLix.Usb;
using BelviVo.QmvrCompiler;
using LanraVia;

namespace BelviVo.UI
{
	public partial class MainWindow : Form
	{
		#region layout

		/// <summary>
		/// Split layout that holds the panels addressed by MainWindowLayoutPosition. SetContainer
		/// fills and shows these panels, and SaveLayout asks this object to write its state into
		/// _layout.
		/// </summary>
		private FourSplitterLayout _mainLayout;
		/// <summary>
		/// Read from the settings in CreateGui and assigned back to them in SaveLayout, so changes
		/// made to it in between are persisted when SaveLayout runs.
		/// </summary>
		private MainWindowLayout _layout;
		private Control _mainToolbar;
		private Control _mainStatusbar;
		private MenuBar _mainMenu;
		/// <summary>
		/// Progress area of the status bar. ReportProgress forwards to it every message whose
		/// status is neither Silent nor Offline.
		/// </summary>
		private ReportProgressControl _status1;

		/// <summary>
		/// Records the current window position and size as a visible window entry, lets the split
		/// layout add its own state through the ref parameter, and stores the center mode before
		/// handing the whole layout back to the settings.
		/// </summary>
		private void SaveLayout()
		{
			_layout.MainWindow = new WindowLayout
			{
				Visible = true,
				Left = this.Location.X,
				Top = this.Location.Y,
				Width = this.Width,
				Height = this.Height
			};

			// Passed by reference, so the split layout can write its splitter and panel state into
			// this same layout, or replace it, before it is stored.
			_mainLayout.SaveState(ref _layout);
			_layout.CenterMapOrDb = _centerMapOrDb;

			// Assigned last, so the settings receive the layout only after every part has been
			// filled in.
			QvxApp.Settings.MainWindowLayout = _layout;
		}

		private void CreateGui()
		{
			SplashScreen.Status("Gui ready to show");
			_layout = QvxApp.Settings.MainWindowLayout;
			// Location and size come straight from the stored layout, and nothing here checks
			// them, so whatever the settings hold is applied as is.
			Location = new Point(_layout.MainWindow.Left, _layout.MainWindow.Top);
			Size = new Size(_layout.MainWindow.Width, _layout.MainWindow.Height);
			EtoHelper.V4w(this, _layout.MainWindow.Left, _layout.MainWindow.Top, _layout.MainWindow.Width, _layout.MainWindow.Height);

			_mainLayout = new FourSplitterLayout(_layout);

			// Commands come first because CreateMenu and CreateToolbar read the command fields set
			// here; building those earlier would put null entries into them.
			CreateCommands();
			CreateMenu();
			CreateToolbar();
			CreateStatusbar();

			// Called only after the commands, menu, toolbar and status bar exist.
			QvxApp.OnActualVersionChanged();

			var all = new TableLayout();
			all.Rows.Add(new TableRow(_mainToolbar));
			// ScaleHeight gives the split layout all extra vertical space, so the toolbar and
			// status bar keep their natural height when the window is resized.
			all.Rows.Add(new TableRow(_mainLayout) { ScaleHeight = true });
			all.Rows.Add(new TableRow(_mainStatusbar));

			Content = all;
		}

		/// <summary>
		/// Set to true by PostLoadActions after the layout is restored and the maps are
		/// initialized. It stays false if that method throws before reaching the assignment.
		/// </summary>
		private bool _isReady;

		public void UpdateTitle()
		{
			Title = QvxApp.NameVersion;
		}

		/// <summary>
		/// PostLoadActions is async void, so this handler starts the restore and returns before any
		/// of its awaits complete.
		/// </summary>
		private void OnLoaded(object sender, EventArgs e)
		{
			PostLoadActions();
		}

		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// The out flag lets the backup step stop the close. When it is set, closing is
				// cancelled before the shutdown flag, the layout or the uninitialization is
				// touched.
				BackupTools.ofk(out var cancelClosing);
				if (cancelClosing)
				{
					e.Cancel = true;
					return;
				}
				// Set before SaveLayout and UnInitQv run, so the flag is already true while they
				// execute.
				QvxApp.ShutDownInProgress = true;
				SaveLayout();
				QvxApp.UnInitQv();
			}
			catch (Exception ex)
			{
				// Failures are logged and not rethrown. e.Cancel is not set on this path, so the
				// window still closes.
				QvxApp.Diagnose.AddEvent("Error while closing", LanraVia.Diagnose.EventType.Error, LanraVia.HelperX.CreateExeptionMessage(ex, true, null), false);
			}
		}

		/// <summary>
		/// Silent messages are dropped and report true. Offline messages go only to the offline
		/// label, through Application.Instance.Invoke, which runs the assignment on the UI thread,
		/// and report false. Any other status is passed to the progress control, and its result is
		/// returned. For example, an Offline call with "No connection" changes only the offline
		/// label and returns false.
		/// </summary>
		public bool ReportProgress(string message, eReportStatus status = default(eReportStatus), int value = 0)
		{
			if (status == eReportStatus.Silent)
				return true;
			if (status == eReportStatus.Offline)
			{
				Application.Instance.Invoke(() => _statusOffline.Text = message);
				return false;
			}
			return _status1.ReportProgress(message, status, value);
		}
		#endregion

		#region toolbar

		public void WriteStatusInfo(string info)
		{
			// Prefixes the localized selection text and a colon, so an info of "3" appears as that
			// word followed by ": 3". Unlike the offline path in ReportProgress, this sets the
			// label directly without Invoke.
			_statusSelection.Text = LanraVia.Localization.AppResources.TextSelection + ": " + info;
		}

		/// <summary>
		/// Toggle buttons whose checked state SetContainer sets when the project manager or search
		/// panel is restored.
		/// </summary>
		internal CheckButtonEx ProjectManagerCheckButton;
		internal CheckButtonEx SearchCheckButton;

		private Label _statusSelection;
		private Label _statusOffline;

		/// <summary>
		/// The two toolbar halves: tb1 holds the planning, edit, GPS and settings buttons, and tb2
		/// holds the layout and panel toggles. ApplyToolbarSettings shows or hides their sections
		/// by group name.
		/// </summary>
		private WrappingGroupedButtonToolbar tb1;
		private WrappingGroupedButtonToolbar tb2;

		/// <summary>
		/// Created in CreateCommands and shared by the toolbar, the View menu and the layout
		/// methods, which call Execute on them to rearrange the center area.
		/// </summary>
		internal StatusButtonEx LayoutDbMapCommand;
		internal StatusButtonEx LayoutMapCommand;
		internal StatusButtonEx LayoutDbCommand;
		internal StatusButtonEx LayoutNextCommand;

		internal StatusButtonEx SettingsCommand;
		internal StatusButtonEx AccountSettingsCommand;
		internal StatusButtonEx DownloadPackageCommand;

		private static string wikiscreenshot = "";

		/// <summary>
		/// Each ToolbarGroup string given here is a section name that ApplyToolbarSettings later
		/// looks up. Renaming a group here needs the same change there, or that button no longer
		/// follows its toolbar setting.
		/// </summary>
		private void CreateCommands()
		{
			try
			{
				var dbTitle = "Database";
				var mapTitle = LanraVia.Localization.AppResources.MapPageTitle;

				// The async lambda makes the click handler return at its first await, while the
				// download keeps running.
				DownloadPackageCommand = new StatusButtonEx(async (s, e) => await DownloadControl.Download())
				{ Text = LanraVia.Localization.AppResources.PackageDownload + "...", Image = IconFactory.GetToolbarDynamicIcon("package__arrow.png", 0, 2), ToolbarGroup = "Planning", Allowed = Wj.Qjd.DownloadMaps };

				SettingsCommand = new StatusButtonEx((s, e) => MainSettings.o45(MainSettings.InitTab.Default))
				{ Text = LanraVia.Localization.AppResources.MainSettingsPageTitle + "...", Image = IconFactory.GetToolbarDynamicIcon("settings.png", 0, 2), ToolbarGroup = "Settings", AllowedInitially = Wj.Qjd.OnlyQvNotEr };

				AccountSettingsCommand = new StatusButtonEx((s, e) => Wj.YFl.p5A())
				{ Text = LanraVia.Localization.AppResources.TextAccount + "...", Image = IconFactory.GetToolbarDynamicIcon("mdis__home.png", 0, 2) };

				// The text joins the fixed "Database" title and the localized map title; with a
				// map title of "Map", the button reads "Database + Map".
				LayoutDbMapCommand = new StatusButtonEx(OnLayoutDbMap)
				{ Text = string.Format("{0} + {1}", dbTitle, mapTitle), Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.A, Image = IconFactory.GetToolbarDynamicIcon("db--map--arrow.png", 0, 2), ToolbarGroup = "Show" };

				LayoutMapCommand = new StatusButtonEx(OnLayoutMap)
				{ Text = mapTitle, Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.M, Image = IconFactory.GetToolbarDynamicIcon("map--arrow.png", 0, 2), ToolbarGroup = "Show" };

				// This is the only layout command without an image or ToolbarGroup. It is reached
				// from the View menu and the F3 shortcut, not from either toolbar.
				LayoutNextCommand = new StatusButtonEx(OnLayoutNext)
				{ Text = "Next layout", Shortcut = Keys.F3 };

				LayoutDbCommand = new StatusButtonEx(OnLayoutDb)
				{ Text = dbTitle, Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.X, Image = IconFactory.GetToolbarDynamicIcon("db--arrow.png", 0, 2), ToolbarGroup = "Show" };

				// Both toggles use the "SearchPm" group, so the MainSearchPM toolbar setting shows
				// or hides them together.
				ProjectManagerCheckButton = new CheckButtonEx(b => ProjectManagerControl.A8n(b), "Project manager", CommandManager.ControlKey | Keys.Shift | Keys.P, "Project manager", "SearchPm", Wj.Qjd.PM);
				SearchCheckButton = new CheckButtonEx(b => MultiSearchControl.PerformClickSearchMenu(b), LanraVia.Localization.AppResources.TextSearch, CommandManager.ControlKey | Keys.F, "Search", "SearchPm", Wj.Qjd.Search);
			}
			catch (Exception)
			{
				// ignored
			}
		}

		private void CreateToolbar()
		{
			// Gathers buttons from TourPlanning, from QvxApp's command, undo and location
			// managers, and from the local download and settings commands. All of these must
			// already exist when this runs.
			tb1 = new WrappingGroupedButtonToolbar(0.75f, new Control[]
			{
				TourPlanning.PlanNewRouteCommand.Button,
				TourPlanning.PlanNewRoundTripCommand.Button,
				TourPlanning.PlanNewTrackCommand.Button,
				TourPlanning.PlanNewWpsCommand.Button,
				TourPlanning.PrintMapCommand.Button,
				QvxApp.CommandManager.PrintListCommand.Button,
				TourPlanning.DownloadToursCommand.Button,
				DownloadPackageCommand.Button,
				QvxApp.CommandManager.CutCommand.Button,
				QvxApp.CommandManager.CopyCommand.Button,
				QvxApp.CommandManager.PasteCommand.Button,
				QvxApp.CommandManager.DeleteCommand.Button,
				QvxApp.UndoManager.UndoCommand.Button,
				QvxApp.CommandManager.TrashbinCommand.Button,
				QvxApp.CommandManager.ShowInMapCommand.Button,
				QvxApp.CommandManager.RemoveFromMapCommand.Button,
				QvxApp.CommandManager.ShowInXplorerCommand.Button,
				QvxApp.CommandManager.InfoCommand.Button,
				QvxApp.CommandManager.SaveNewCommand.Button,
				QvxApp.CommandManager.ExportCommand.Button,
				QvxApp.CommandManager.SendCommand.Button,
				QvxApp.MyLocationManager.GpsOnlineCommand.Button,
				QvxApp.MyLocationManager.CenterLocatonCommand.Button,
				QvxApp.MyLocationManager.MOBCommand.Button,
				QvxApp.MyLocationManager.StartNaviCommand.Button,
				SettingsCommand.Button
			});

			tb2 = new WrappingGroupedButtonToolbar(0.75f, new Control[]
			{
				LayoutDbCommand.Button,
				LayoutMapCommand.Button,
				LayoutDbMapCommand.Button,
				ProjectManagerCheckButton.Button,
				SearchCheckButton.Button
			});

			var toolbar = new TableLayout { Padding = 0, Spacing = Size.Empty };
			// The first cell scales in width and the second does not, so tb1 takes the spare width
			// and tb2 keeps its natural width at the right end of the row.
			toolbar.Rows.Add(new TableRow(new TableCell(tb1, true), new TableCell(tb2, false)));
			_mainToolbar = toolbar;
		}

		/// <summary>
		/// Several sections share one setting: Planning and Print follow MainPlanning, and Edit,
		/// Undo, Map, Info and Export all follow MainEdit. The section names must match the
		/// ToolbarGroup strings of the commands, and tb1 and tb2 exist only after CreateToolbar has
		/// run.
		/// </summary>
		public void ApplyToolbarSettings()
		{
			var toolbars = QvxApp.Settings.Toolbars;
			tb1.ShowSectionOnly("Planning", toolbars.MainPlanning);
			tb1.ShowSectionOnly("Print", toolbars.MainPlanning);
			tb1.ShowSectionOnly("Edit", toolbars.MainEdit);
			tb1.ShowSectionOnly("Undo", toolbars.MainEdit);
			tb1.ShowSectionOnly("Map", toolbars.MainEdit);
			tb1.ShowSectionOnly("Info", toolbars.MainEdit);
			tb1.ShowSectionOnly("Export", toolbars.MainEdit);
			tb1.ShowSectionOnly("Gps", toolbars.MainNavigate);
			tb1.ShowSectionOnly("Settings", toolbars.MainSettings);
			tb2.ShowSectionOnly("Show", toolbars.MainWindows);
			tb2.ShowSectionOnly("SearchPm", toolbars.MainSearchPM);
		}

		private void CreateStatusbar()
		{
			_statusSelection = new Label() { Text = "" };
			// The label starts with the text from Wj.HjB.Info, and ReportProgress later replaces
			// it with Offline messages.
			_statusOffline = new Label() { Text = Wj.HjB.Info };
			_status1 = new ReportProgressControl(false, false, true);

			_mainStatusbar = StandardLayouts.CenterVertical(_statusSelection, _status1, _statusOffline, new Padding(2), 20);
		}
		#endregion

		#region menu

		/// <summary>
		/// Creates the menu-only commands and, on Mac, fetches the system commands. It then fills
		/// the File and Help menus through ApplicationItems and HelpItems. Finally it builds seven
		/// top-level menus and adds each one whose Allowed value passes the version check.
		/// </summary>
		public void CreateMenu()
		{
			// QuitItem and AboutItem are handed to the MenuBar below, which places them where the
			// platform expects them rather than in a chosen submenu.
			var quitCommand = new StatusButtonEx((s, e) => QvxApp.Shutdown(false))
			{ Text = LanraVia.Localization.AppResources.MenuQuit, Shortcut = Application.Instance.CommonModifier | Keys.Q };

			var aboutCommand = new StatusButtonEx((s, e) => { new AboutDialog().ShowModalAsync(); })
			{ Text = LanraVia.Localization.AppResources.MenuAbout + LanraVia.Localization.AppResources.More };

			_ = new StatusButtonEx(OnSizeLarge) { Text = "1280 x 800" };
			_ = new StatusButtonEx(OnSizeMedium) { Text = "1024 x 768" };
			_ = new StatusButtonEx(OnSizePortrait) { Text = "675 x 1080" };
			_ = new StatusButtonEx(OnScreenshot) { Text = "Screenshot", Shortcut = Keys.Control | Keys.Shift | Keys.S };

			var updateCommand = new StatusButtonEx((s, e) => UpdateQv.ShowUpdate())
			{ Text = QvLoc.Resources.Resources7.r0079 + "..." };

			var backupCommand = new StatusButtonEx((s, e) => BackupTools.DfT(false))
			{ Text = "Backup" + LanraVia.Localization.AppResources.More, Allowed = Wj.Qjd.WriteableDbs };

			_ = new StatusButtonEx((s, e) => Helper.Todo("Synchronize"))
			{ Text = "Synchronize", Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.D };

			_ = new StatusButtonEx((s, e) => Helper.Todo("Routing"))
			{ Text = "Routing", Shortcut = CommandManager.ControlKey | Keys.H, Allowed = Wj.Qjd.Routing };

			var packageImportCommand = new StatusButtonEx(async (s, e) => await BelviVo.Packages.Dialogs.SHh())
			{ Text = LanraVia.Localization.AppResources.PackageImport + "..." };

			var migrateCommand = new StatusButtonEx(async (s, e) => await ImportDialogs.AdvancedImport_Dialog())
			{ Text = LanraVia.Localization.AppResources.MigrateFrom + "..." };

			var importFilesCommand = new StatusButtonEx(async (s, e) => await ImportDialogs.Import())
			{ Text = "Import files", Allowed = Wj.Qjd.WriteableDbs };

			var importFolderCommand = new StatusButtonEx(async (s, e) => await ImportDialogs.imgfolder())
			{ Text = "Import folder", Allowed = Wj.Qjd.WriteableDbs };

			var compileCommand = new StatusButtonEx(async (s, e) => await CompilerUi.CreateQmr())
			{ Text = LanraVia.Localization.AppResources.QmrNew + "...", Allowed = Wj.Qjd.QmvrCompiler };

			var compileNewCommand = new StatusButtonEx(async (s, e) => await CompilerUi.CreateQmv())
			{ Text = LanraVia.Localization.AppResources.QmvNew + "...", Allowed = Wj.Qjd.QmvrCompiler };

			// Runs before the MenuBar is built. On Mac it fills the four system command fields
			// that MacSetOutlook later updates.
			MacSetMenu();

			// With IncludeSystemItems set to None, Eto adds no default system items, so the bar
			// holds only the items added here.
			_mainMenu = new MenuBar { IncludeSystemItems = MenuBarSystemItems.None, QuitItem = quitCommand, AboutItem = aboutCommand };
			_mainMenu.ApplicationItems.Add(AccountSettingsCommand);
			_mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
			_mainMenu.ApplicationItems.Add(updateCommand);
			_mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
			_mainMenu.ApplicationItems.Add(backupCommand);
			_mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
			_mainMenu.HelpItems.Add(Support.WikiCommand);
			_mainMenu.HelpItems.Add(Support.SupoortCommand);

			#region Map-Menu 'Open'

			// The leading ampersand makes the first letter of the title the menu's mnemonic.
			var oMaps = new MainMenuItemEx { Text = $"&{LanraVia.Localization.AppResources.TextDbMaps}" };
			oMaps.Items.Add(QvxApp.MapsManager.OpenOtherMapCommand);
			oMaps.Items.Add(QvxApp.MapsManager.ShowRecentCommand);
			oMaps.Items.Add(new SeparatorMenuItem());
			oMaps.Items.Add(QvxApp.MapsManager.OpenOtherMapLargerScaleCommand);
			oMaps.Items.Add(QvxApp.MapsManager.OpenOtherMapSmallerScaleCommand);
			oMaps.Items.Add(new SeparatorMenuItem());
			oMaps.Items.Add(QvxApp.MapsManager.OpenOtherMapLargestScaleCommand);
			oMaps.Items.Add(QvxApp.MapsManager.OpenOtherMapSmallestScaleCommand);

			#endregion
			#region Map-Menu 'GPS'
			// ---

			var gpsItem = new MainMenuItemEx { Text = "&GPS", AllowedInitially = Wj.Qjd.OnlyQvNotEr };
			gpsItem.Items.Add(QvxApp.MyLocationManager.GpsOnlineCommand);
			gpsItem.Items.Add(QvxApp.MyLocationManager.CenterLocatonCommand);
			gpsItem.Items.Add(new SeparatorMenuItem());
			gpsItem.Items.Add(QvxApp.MyLocationManager.MOBCommand);
			gpsItem.Items.Add(new SeparatorMenuItem());
			gpsItem.Items.Add(QvxApp.MyLocationManager.StartNaviCommand);

			#endregion

			#region Liken
			// ---

			var liveItem = new MainMenuItemEx { Text = "&QvLive", AllowedInitially = Wj.Qjd.OnlyQvNotEr };
			liveItem.Items.Add(QvxApp.LiveManager.ShareDialogCommand);
			liveItem.Items.Add(QvxApp.LiveManager.SharedDialogCommand);

			#endregion

			#region Tools
			// ---

			var toolsItem = new MainMenuItemEx { Text = $"&{LanraVia.Localization.AppResources.TextTools}", AllowedInitially = Wj.Qjd.OnlyQvNotEr };
			toolsItem.Items.Add(packageImportCommand);
			toolsItem.Items.Add(migrateCommand);
			toolsItem.Items.Add(new SeparatorMenuItem());
			toolsItem.Items.Add(importFolderCommand);
			toolsItem.Items.Add(importFilesCommand);
			toolsItem.Items.Add(QvxApp.CommandManager.ImportPhotoCommand);
			toolsItem.Items.Add(new SeparatorMenuItem());
			toolsItem.Items.Add(QvxApp.CommandManager.BackupGpsCommand);
			toolsItem.Items.Add(new SeparatorMenuItem());
			// ---
			toolsItem.Items.Add(BelviVo.Planning.TourPlanning.ExportMapCommand);
			toolsItem.Items.Add(compileCommand);
			toolsItem.Items.Add(compileNewCommand);
			#endregion
			#region Planning
			// ---

			var PlaningItem = new MainMenuItemEx { Text = $"&{LanraVia.Localization.AppResources.TextPlanning}" };
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.PlanNewRouteCommand);
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.PlanNewRoundTripCommand);
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.PlanNewTrackCommand);
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.PlanNewWpsCommand);

			PlaningItem.Items.Add(new SeparatorMenuItem());
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.PrintMapCommand);
			PlaningItem.Items.Add(QvxApp.CommandManager.PrintListCommand);

			PlaningItem.Items.Add(new SeparatorMenuItem());
			PlaningItem.Items.Add(BelviVo.Planning.TourPlanning.DownloadToursCommand);
			PlaningItem.Items.Add(DownloadPackageCommand);

			#endregion
			#region Objects
			// ---

			var editItem = new MainMenuItemEx { Text = $"&{LanraVia.Localization.AppResources.MenuEdit}" };
			editItem.Items.Add(QvxApp.CommandManager.InfoCommand);
			editItem.Items.Add(QvxApp.CommandManager.ShowInXplorerCommand);
			editItem.Items.Add(new SeparatorMenuItem());
			editItem.Items.Add(QvxApp.CommandManager.ShowInMapCommand);
			editItem.Items.Add(QvxApp.CommandManager.RemoveFromMapCommand);
			editItem.Items.Add(new SeparatorMenuItem());
			editItem.Items.Add(QvxApp.CommandManager.CutCommand);
			editItem.Items.Add(QvxApp.CommandManager.CopyCommand);
			editItem.Items.Add(QvxApp.CommandManager.PasteCommand);
			editItem.Items.Add(QvxApp.CommandManager.DuplicateCommand);
			editItem.Items.Add(new SeparatorMenuItem());
			editItem.Items.Add(QvxApp.CommandManager.ExportCommand);
			editItem.Items.Add(QvxApp.CommandManager.SendCommand);
			editItem.Items.Add(new SeparatorMenuItem());
			editItem.Items.Add(QvxApp.CommandManager.DeleteCommand);
			editItem.Items.Add(QvxApp.CommandManager.RenameCommand);
			editItem.Items.Add(new SeparatorMenuItem());
			editItem.Items.Add(QvxApp.UndoManager.UndoCommand);
			editItem.Items.Add(QvxApp.CommandManager.TrashbinCommand);

			#endregion

			#region view-menu
			// ---

			var viewMenu = new MainMenuItemEx { Text = $"&{LanraVia.Localization.AppResources.MenuView}" };
			viewMenu.Items.Add(LayoutDbCommand);
			viewMenu.Items.Add(LayoutMapCommand);
			viewMenu.Items.Add(LayoutDbMapCommand);
			viewMenu.Items.Add(LayoutNextCommand);
			viewMenu.Items.Add(new SeparatorMenuItem());
			viewMenu.Items.Add(new SeparatorMenuItem());
			viewMenu.Items.Add(ProjectManagerCheckButton);
			viewMenu.Items.Add(SearchCheckButton);

			#endregion

			#region Fertig

			// The list order fixes the left-to-right order of the top-level menus. A menu that
			// fails the u1hC check on its Allowed value is skipped whole, with none of its items.
			// Each other menu passes its items to Wj.Pjf.qQ7 before it is added.
			foreach (var item in new List<MainMenuItemEx> { editItem, viewMenu, oMaps, gpsItem, PlaningItem, liveItem, toolsItem })
			{
				if (!QvxApp.ActualVersion.u1hC(item.Allowed))
					continue;
				Wj.Pjf.qQ7(item.Items);
				_mainMenu.Items.Add(item);
			}

			// Runs after every allowed top-level menu has been added, so it receives the final
			// item list.
			QvxApp.OemConfig.E1hJ(_mainMenu.Items);

			// The titles of the File and Help menus, filled earlier through ApplicationItems and
			// HelpItems, are set here with mnemonics.
			_mainMenu.ApplicationMenu.Text = $"&{LanraVia.Localization.AppResources.MenuFile}";
			_mainMenu.HelpMenu.Text = $"&{LanraVia.Localization.AppResources.HelpPageTitle}";

			// Assigned last, so the menu bar appears complete. The Fullscreen setter clears Menu
			// and later reassigns this same _mainMenu.
			Menu = _mainMenu;
			#endregion
		}

		#endregion
		#region Mac

		/// <summary>
		/// On Mac, builds a throwaway menu bar only to read its system commands by ID;
		/// FirstOrDefault yields null for any ID it does not find. On other platforms the four
		/// fields stay unset.
		/// </summary>
		void MacSetMenu()
		{
			if (Platform.IsMac == false)
				return;

			var menu = new MenuBar();
			this._macCutCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == "cut");
			this._macCopyCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == "copy");
			this._macPasteCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == "paste");
			this._macSelectAllCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == "selectAll");
		}

		/// <summary>
		/// Copies the enabled state of the application's edit commands onto the Mac system
		/// commands. It returns early on other platforms, matching MacSetMenu, which fills the
		/// fields only there, and it must run after CreateMenu.
		/// </summary>
		public void MacSetOutlook()
		{
			if (Platform.IsMac == false)
				return;

			this._macCutCommand.Enabled = QvxApp.CommandManager.CutCommand.Enabled;
			this._macCopyCommand.Enabled = QvxApp.CommandManager.CopyCommand.Enabled;
			this._macPasteCommand.Enabled = QvxApp.CommandManager.PasteCommand.Enabled;
			this._macSelectAllCommand.Enabled = QvxApp.CommandManager.CutCommand.Enabled;
		}

		private Command _macCutCommand;
		private Command _macCopyCommand;
		private Command _macPasteCommand;
		private Command _macSelectAllCommand;
		#endregion

		/// <summary>
		/// Restores the center mode first, then each saved container. If an account manager exists,
		/// it runs the account step and the map initialization; with none, both are skipped.
		/// _isReady is set before the device refresh is awaited, so a slow refresh does not hold it
		/// back. An exception is ignored, and the steps after it do not run.
		/// </summary>
		private async void PostLoadActions()
		{
			try
			{
				SplashScreen.Status("Restoring layout");

				// The handler run by SetCenterLayout then overwrites the field with the mode it
				// actually applied, which is DbMap for any value other than Map or Db.
				_centerMapOrDb = _layout.CenterMapOrDb;
				SetCenterLayout(_centerMapOrDb);

				// Passing true shows each saved container and loads its content type into the
				// panel at the saved position.
				foreach (var container in _layout.ContainerContent)
					SetContainer(container.Position, container.Type, true);

				if (QvxApp.AccountManager != null)
				{
					QvxApp.AccountManager.KKW();
					await QvxApp.MapsManager.InitializeAtStart();
				}

				_isReady = true;

				await QvxApp.DeviceManager.Refresh();
			}
			catch (Exception)
			{
				// ignored
			}
		}

		#region fullscreen

		private bool _fullscreen;

		/// <summary>
		/// Setting the current value does nothing. Entering records the panel visibilities, puts a
		/// map in CenterRight and shows only the fifth panel. It then hides the toolbar, status bar
		/// and menu and maximizes the window without a border. Leaving reverses these steps in the
		/// opposite order.
		/// </summary>
		public bool Fullscreen
		{
			get { return _fullscreen; }
			set
			{
				if (value == _fullscreen)
					return;
				_fullscreen = value;
				if (_fullscreen)
				{
					beforefullscreenvisibles = _mainLayout.GetVisibilityStatusses();
					SetContainer(MainWindowLayoutPosition.CenterRight, nameof(MapControlWithToolbar), true);
					_mainLayout.RestoreVisibilityStatusses(new List<bool> { false, false, false, false, true });
					_mainToolbar.Visible = false;
					_mainStatusbar.Visible = false;
					Menu = null;
					// Appended after the panel flags, so with five panel entries the window-state
					// flag sits at index 5. For example, a window of normal size saves its five
					// panel flags followed by true.
					beforefullscreenvisibles.Add(WindowState == WindowState.Normal);
					WindowState = WindowState.Maximized;
					WindowStyle = WindowStyle.None;
				}
				else
				{
					_mainToolbar.Visible = true;
					_mainStatusbar.Visible = true;
					Menu = _mainMenu;
					_mainLayout.RestoreVisibilityStatusses(beforefullscreenvisibles);
					// Index 5 is the flag appended when entering. Only a window that was Normal
					// before is set back to Normal, so one that was already maximized stays
					// maximized.
					if (beforefullscreenvisibles[5])
						WindowState = WindowState.Normal;
					WindowStyle = WindowStyle.Default;
					// Cleared here; the next entry into fullscreen records a fresh list.
					beforefullscreenvisibles = null;
				}
				// Runs after both entering and leaving, so the active map gets the focus after
				// either change.
				QvxApp.MapsManager.Active.SetFocus();
			}
		}

		private List<bool> beforefullscreenvisibles;

		/// <summary>
		/// Shows or hides the panel at the position. When showing, search and project manager are
		/// added with int.MaxValue and their toggles are checked. The planning, print and drawing
		/// types are placed through Set with their shared Instance, and the map and Xplorer types
		/// call AddNew on their managers. An unknown type shows the panel without changing its
		/// content. The splitters are recomputed after each change, and exceptions are ignored.
		/// </summary>
		public void SetContainer(MainWindowLayoutPosition position, string type, bool visible)
		{
			try
			{
				var con = _mainLayout.GetPanel(position);
				con.Visible = visible;
				if (visible)
				{
					if (type == nameof(MultiSearchControl))
					{
						con.AddControl(MultiSearchControl.InstanceCreate, int.MaxValue);
						SearchCheckButton.CheckButton(true);
					}
					else if (type == nameof(ProjectManagerControl))
					{
						con.AddControl(ProjectManagerControl.InstanceCreate, int.MaxValue);
						ProjectManagerCheckButton.CheckButton(true);
					}
					else if (type == nameof(RoutePlanningControl))
						con.Set(RoutePlanningControl.Instance);
					else if (type == nameof(RouteRoundtripControl))
						con.Set(RouteRoundtripControl.Instance);
					else if (type == nameof(TrackPlanningControl))
						con.Set(TrackPlanningControl.Instance);
					else if (type == nameof(WpsPlanningControl))
						con.Set(WpsPlanningControl.Instance);
					else if (type == nameof(DownloadToursControl))
						con.Set(DownloadToursControl.Instance);
					else if (type == nameof(PrintMapControl))
						con.Set(PrintMapControl.Instance);
					else if (type == nameof(PrintMapControlExport))
						con.Set(PrintMapControlExport.Instance);
					else if (type == nameof(DrawingPlanningControl))
						con.Set(DrawingPlanningControl.Instance);
					else if (type == nameof(MapControlWithToolbar))
						QvxApp.MapsManager.AddNew();
					else if (type == nameof(XplorerControlWithToolbar))
						QvxApp.XplorerManager.AddNew();
				}
				else if (type != nameof(MapControlWithToolbar) && type != nameof(XplorerControlWithToolbar))
				{
					// Only types other than the map and Xplorer views are removed, by the same
					// type name used to choose them when showing. Map and Xplorer views stay in a
					// hidden panel.
					con.RemoveControl(type);
				}
				_mainLayout.SetSplitters();
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// Returns to the mode stored by the last ChangeCenterLayout call. Only one mode is kept,
		/// so two changes in a row lose the first stored mode. Before any change, the field holds
		/// the enum's default value, which SetCenterLayout applies like any other mode.
		/// </summary>
		internal void RestoreCenterLayout()
		{
			SetCenterLayout(_centerLayoutSaved);
		}

		/// <summary>
		/// Runs the Db + Map command through CommandManager.ExecuteCommand, so a hidden database
		/// view is shown next to the map instead of replacing it.
		/// </summary>
		internal void ShowXplorerIfHidden()
		{
			if (!_mainLayout.IsXplorerVisible)
				QvxApp.CommandManager.ExecuteCommand(LayoutDbMapCommand);
		}

		/// <summary>
		/// When no map is visible, a new map is added first and the combined layout is applied
		/// after it. When a map is already visible, nothing changes.
		/// </summary>
		internal void ShowMapIfHidden()
		{
			if (_mainLayout.IsMapVisible)
				return;
			QvxApp.MapsManager.AddNew();
			QvxApp.CommandManager.ExecuteCommand(LayoutDbMapCommand);
		}

		#region toolbar

		private MainWindowLayoutCenterMapOrDb _centerMapOrDb;
		private MainWindowLayoutCenterMapOrDb _centerLayoutSaved;

		/// <summary>
		/// Stores the current mode in _centerLayoutSaved and then applies the argument, so the
		/// argument is the mode switched to.
		/// </summary>
		internal void ChangeCenterLayout(MainWindowLayoutCenterMapOrDb before)
		{
			_centerLayoutSaved = _centerMapOrDb;
			SetCenterLayout(before);
		}

		/// <summary>
		/// Runs the matching layout command, whose handler arranges the panels and records the
		/// mode. Any value other than Map or Db falls through to the combined layout.
		/// </summary>
		private void SetCenterLayout(MainWindowLayoutCenterMapOrDb mode)
		{
			if (mode == MainWindowLayoutCenterMapOrDb.Map)
				LayoutMapCommand.Execute();
			else if (mode == MainWindowLayoutCenterMapOrDb.Db)
				LayoutDbCommand.Execute();
			else
				LayoutDbMapCommand.Execute();
		}
		#endregion

		#endregion

		private void WriteScreenshot()
		{
		}

		#region actions

		private void OnSizeLarge(object sender, EventArgs e)
		{
			// Only the size changes; the window keeps its location.
			Size = new Size(1280, 800);
		}

		private void OnSizeMedium(object sender, EventArgs e)
		{
			Size = new Size(1024, 768);
		}

		private void OnSizePortrait(object sender, EventArgs e)
		{
			Size = new Size(675, 1080);
		}

		private void OnScreenshot(object sender, EventArgs e)
		{
			WriteScreenshot();
		}

		private void OnLayoutDbMap(object sender, EventArgs e)
		{
			// The map is placed on the right before the Xplorer on the left, and the mode is
			// recorded after both panels are set.
			SetContainer(MainWindowLayoutPosition.CenterRight, nameof(MapControlWithToolbar), true);
			SetContainer(MainWindowLayoutPosition.CenterLeft, nameof(XplorerControlWithToolbar), true);
			_centerMapOrDb = MainWindowLayoutCenterMapOrDb.DbMap;
		}

		private void OnLayoutMap(object sender, EventArgs e)
		{
			// The Xplorer panel is hidden before the map is shown. The null-conditional call skips
			// the focus step when no map instance is active.
			SetContainer(MainWindowLayoutPosition.CenterLeft, nameof(XplorerControlWithToolbar), false);
			SetContainer(MainWindowLayoutPosition.CenterRight, nameof(MapControlWithToolbar), true);
			_centerMapOrDb = MainWindowLayoutCenterMapOrDb.Map;
			var active = QvxApp.MapsManager.ActiveInstance;
			active?.SetFocus();
		}

		private void OnLayoutNext(object sender, EventArgs e)
		{
			// Cycles DbMap, then Db, then Map, then back to DbMap. From the combined layout, F3
			// shows the database; from the database it shows the map; from the map it returns to
			// the combined layout.
			if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.DbMap)
				LayoutDbCommand.Execute();
			else if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.Db)
				LayoutMapCommand.Execute();
			else if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.Map)
				LayoutDbMapCommand.Execute();
		}

		private void OnLayoutDb(object sender, EventArgs e)
		{
			// Mirrors OnLayoutMap without the focus step. The map panel on the right is hidden,
			// but its map view is kept, because SetContainer never removes map views.
			SetContainer(MainWindowLayoutPosition.CenterLeft, nameof(XplorerControlWithToolbar), true);
			SetContainer(MainWindowLayoutPosition.CenterRight, nameof(MapControlWithToolbar), false);
			_centerMapOrDb = MainWindowLayoutCenterMapOrDb.Db;
		}
		#endregion
	}
}
