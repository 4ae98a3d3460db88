/*
 * Shows the program's settings as a tree of categories on the left and, on the right, a scrollable
 * area with the form for the selected category. Each tree node holds a factory delegate, so a
 * category's form is built only when the node is first selected and is then reused. Selecting a
 * node also stores its numeric id in settings.SettingsControlTab. o45 uses that stored id to
 * reopen the dialog on the same page, or jumps to the search page on request. Closing the dialog
 * saves the settings.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Settings;
using BelviVo.Settings.Controls;
using BelviVo.UI.Routing;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.World;
using BelviVo.UI.Maps;
using LanraVia.Navi.Profiles;
using BelviVo.UI.Xplorer;
using System;
using System.Linq;
using LanraVia.NetDrop;
using System.Threading.Tasks;

namespace BelviVo.UI
{
	public class MainSettings : Panel
	{
		/// <summary>
		/// Tree node that pairs a display name and a numeric id with a lazily created settings
		/// form. The ids are used to find the node to select on open, so they act as page keys.
		/// </summary>
		private class SettingsTreeGridItem : TreeGridItem
		{
			private readonly string name;
			private readonly int id;
			private Control _control;
			private Func<Control> _createControl;

			/// <summary>
			/// With this constructor there is no factory and Id stays 0, so SettingsControl returns
			/// null.
			/// </summary>
			public SettingsTreeGridItem(string name)
			{
				this.name = name;
			}

			public SettingsTreeGridItem(Func<Control> createControl, string name, int id)
			{
				this.id = id;
				this.name = name;
				this._createControl = createControl;
			}

			public String Name => name;
			public int Id => id;

			public Control SettingsControl
			{
				get
				{
					// The form is created once per node and cached, so switching away and back
					// shows the same control with its edits intact. If the factory returns null,
					// it is invoked again on the next access.
					if (_control == null)
					{
						_control = _createControl?.Invoke();
					}
					return _control;
				}
			}
		}

		/// <summary>
		/// selectedItemId picks the page shown first. Ids that match no node fall back to the first
		/// node, General.
		/// </summary>
		public MainSettings(BelviVo.Settings.Settings settings, int selectedItemId)
		{
			var tree = new TreeGridView
			{
				Width = 160,
				ShowHeader = true,
			};
			// The column is bound to the Name property of each node by its name string.
			tree.Columns.Add(PresenterExtensions.MarkStatusColumn(nameof(SettingsTreeGridItem.Name), nameof(SettingsTreeGridItem.Name), null, TextAlignment.Left, false, 0, false));

			var scroll = new Scrollable
			{
				Border = BorderType.None
			};

			var allsettings = new TreeGridItemCollection();
			{
				// This handler is attached before DataStore and SelectedItem are set, so the
				// initial selection below also fires it and fills the scroll area. Each selection
				// swaps in that node's form and records its id for the next opening.
				tree.SelectedItemChanged += delegate
				{
					SettingsTreeGridItem control = tree.SelectedItem as SettingsTreeGridItem;
					scroll.Content = control.SettingsControl;
					settings.SettingsControlTab = control.Id;
				};

				var generalItem = CreateGeneralItem(settings);
				allsettings.Add(generalItem);

				var unitsItem = CreateUnitsItem(settings);
				allsettings.Add(unitsItem);

				allsettings.Add(CreateToolbarItem(settings));

				var mapItem = CreateMapItem(settings);
				allsettings.Add(mapItem);
				mapItem.Children.Add(CreateDashboardItem(settings));
				mapItem.Children.Add(CreateMarksItem(settings));
				mapItem.Children.Add(CreateRenderItem(settings));
				mapItem.Children.Add(CreateRenderThemeItem(settings));

				var searchItem = CreateSearchItem(settings);
				allsettings.Add(searchItem);

				var gpsItem = CreateGpsItem(settings);
				allsettings.Add(gpsItem);

				var navigationItem = CreateNavigationItem(settings);
				allsettings.Add(navigationItem);

				var photoItem = CreatePhotoItem(settings);
				allsettings.Add(photoItem);

				// Only the top-level nodes are expanded here, and of these only the map node has
				// children.
				foreach (var item in allsettings)
				{
					item.Expanded = true;
				}

				// Searches two levels deep, top-level nodes first and then their children. For
				// example, id 350 finds the Render child under Map and expands Map. Toolbar and
				// Map both use id 700, so 700 resolves to Toolbar, which is added earlier.
				SettingsTreeGridItem SelectAppropriateItem(int id)
				{
					// Every node added above is a SettingsTreeGridItem, so these casts hold for
					// the whole tree.
					foreach (SettingsTreeGridItem child in allsettings)
					{
						if (child.Id == id)
							return child;
						foreach (SettingsTreeGridItem grandChild in child.Children)
						{
							if (grandChild.Id == id)
							{
								child.Expanded = true;
								return grandChild;
							}
						}
					}
					// return the first item as selected
					return (SettingsTreeGridItem)allsettings.First();
				}

				// DataStore must be assigned before SelectedItem, or the node to select would not
				// yet be in the tree.
				tree.DataStore = allsettings;
				tree.SelectedItem = SelectAppropriateItem(selectedItemId);
			}

			// One row holds the tree, with its width set to 160 above, and the scroll area beside
			// it.
			TableLayout layout = new TableLayout
			{
				Padding = 6,
				Rows =
				{
					new TableRow(
						tree, // scaled
						scroll
					),
				}
			};
			Content = layout;
		}

		private SettingsTreeGridItem CreateGeneralItem(BelviVo.Settings.Settings settings)
		{
			// The same two numbers are passed to both the toolbar-size button builder and the
			// language control.
			return new SettingsTreeGridItem(() =>
			{
				var n1 = 140;
				var n2 = 80;

				Control layoutControl = (Control)settings.General.GetLanguageUserControl(n1, n2);
				Control generalControl = (Control)settings.General.GetCommunicationUserControl();

				var appGroup = new GroupBox();
				appGroup.Text = AppResources.AppUI;
				appGroup.Content = StandardLayouts.VerticalMargin(new object[]
					{
						settings.MainWindowLayout.GetToolbarWithControlPanelSizeTestButton(n1, n2),
						layoutControl
					});

				Control xplorerControl = (Control)settings.XPlorer.GetGeneralUserControl();
				Control userControl = (Control)QvxApp.SettingsUser.JSJ();
				Control moreControl = Wj.HjB.D9z();

				// The General page stacks the app UI group, the network drop settings,
				// communication, Xplorer, user and further controls in this order.
				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.TextGeneral),
					appGroup,
					QvxApp.NetDropManager.SettingsControl,
					generalControl,
					xplorerControl,
					userControl,
					moreControl,
					null);
			}, AppResources.TextGeneral, 100);
		}

		private SettingsTreeGridItem CreateUnitsItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				Control panel = ((UnitsSettings)settings.Units).GetControl();

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.SettingUnits),
					panel, null
					);
			}, AppResources.SettingUnits, 150);
		}

		private SettingsTreeGridItem CreateMarksItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				Control marksControl = (Control)((MapSettings)settings.Maps).GetMarkStylePicker();

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.MarksDefault),
					marksControl,
					null
					);
			}, AppResources.MarksDefault, 300);
		}

		private SettingsTreeGridItem CreateRenderItem(BelviVo.Settings.Settings settings)
		{
			// A new RenderMapSettings is created inside the factory, but thanks to the node cache
			// this happens only once per dialog.
			return new SettingsTreeGridItem(() => { return (Control)(new RenderMapSettings()).bwq(); }, AppResources.TextRendertheme, 350);
		}

		private SettingsTreeGridItem CreateRenderThemeItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				var expertMode = new BoolSettingControl(AppResources.QmvExpertMode, settings.Maps, "QmvExpertEditMode", 0);
				// Toggling expert mode makes the map redraw all tiles and refreshes the detail
				// tabs of the active Xplorer.
				expertMode.Checkbox.CheckedChanged += delegate
				{
					QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.RedrawAllTiles);
					QvxApp.XplorerManager.Active.DetailsControl.RefreshTabPages();
				};

				var qmvRefresh = new BoolSettingControl("Refresh map view", settings.Maps, "QmvRefresh", 0);
				// This flag only signals the render loop; it does not force a full tile redraw.
				qmvRefresh.Checkbox.CheckedChanged += delegate
				{
					QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.QmvRefresh);
				};

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.TextRendertheme),
					expertMode,
					qmvRefresh,
					null
					);
			}, AppResources.TextRendertheme, 360);
		}

		private SettingsTreeGridItem CreateSearchItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				var spanel = ((SearchSettings)settings.Search).qSu();

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.FindOptions),
					spanel
					);
			}, AppResources.TextSearch, 400);
		}

		private SettingsTreeGridItem CreateNavigationItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				// Reads the global QvxApp.Settings instead of the settings parameter. When opened
				// through o45, both refer to the same object.
				var rcr = new RoutingParameterControl(((BelviVo.Settings.Settings)QvxApp.Settings).Navi, false);
				// Each parameter change from the routing control is copied back into the
				// navigation settings right away.
				rcr.OnParameterChanged += profile => QvxApp.Settings.Navi.SetDataFromProfile(profile);
				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.NaviPageTitle),
					rcr.CreateControl(true),
					((NaviSettings)settings.Navi).BuildMyControl()
					);
			}, AppResources.NaviPageTitle, 500);
		}

		private SettingsTreeGridItem CreatePhotoItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				var control = ((PhotoSettings)settings.PhotoSettings).GetGui2(0);
				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.TextDbPhotos),
					control,
					null
					);
			}, AppResources.TextDbPhotos, 160);
		}

		private SettingsTreeGridItem CreateGpsItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				// The local names do not match what they hold. The page order is USB connection,
				// map group, output group, then POI group, and the GpsReceiver heading appears
				// twice.
				var gpsSettings = (GpsSettings)settings.Gps;
				var gpsControl = gpsSettings.GetUsbConnection();
				var isInited = gpsSettings.GetOutputGroup();
				var newWP = settings.Gps.GetPOIGroup();
				var isActive = gpsSettings.GetMapGroup();

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.GpsReceiver),
					gpsControl,
					StandardLayouts.Heading(AppResources.MapPageTitle),
					isActive,
					StandardLayouts.Heading(AppResources.GpsReceiver),
					isInited,
					StandardLayouts.Heading(AppResources.TextNewWp),
					newWP
					);
			}, AppResources.GpsReceiver, 600);
		}

		private SettingsTreeGridItem CreateToolbarItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				// Every toolbar checkbox shares this callback, which ignores its arguments. It
				// refreshes the maps and Xplorer and reapplies the toolbar settings to the main
				// window, so each toggle takes effect at once.
				Action<object, object> refreshLayout = (s, v) =>
				{
					QvxApp.MapsManager.RefreshMapsIfRequired();
					QvxApp.XplorerManager.yjD();
					QvxApp.MainWindow.ApplyToolbarSettings();
				};

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.TextToolbar, 200),
					new Label { Text = "Main window" },
					new BoolSettingControl(AppResources.TextPlanning, settings.Toolbars, "ShowPlanning", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.MenuEdit, settings.Toolbars, "ShowEdit", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.Navigate, settings.Toolbars, "ShowNavigate", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.MainSettingsPageTitle, settings.Toolbars, "ShowSettings", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.TextWindow, settings.Toolbars, "ShowWindow", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.TextSearch + " ...", settings.Toolbars, "ShowSearch", 10) { ValueChangedAction = refreshLayout },
					new Label { Text = "Xplorer" },
					new BoolSettingControl("Details", settings.Toolbars, "ShowXplorerDetails", 10) { ValueChangedAction = refreshLayout },
					new Label { Text = "Map" },
					new BoolSettingControl(AppResources.TextDbMaps, settings.Toolbars, "ShowMapDatabase", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl("Layers", settings.Toolbars, "ShowMapLayers", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl(AppResources.MenuEdit, settings.Toolbars, "ShowMapEdit", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl("Measure", settings.Toolbars, "ShowMapMeasure", 10) { ValueChangedAction = refreshLayout },
					new BoolSettingControl("Zoom", settings.Toolbars, "ShowMapZoom", 10) { ValueChangedAction = refreshLayout },
					new Label()
					);
			}, AppResources.TextToolbar, 700);
		}

		private SettingsTreeGridItem CreateMapItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				GroupBox zoomcontrol = settings.Maps.ShowInMap.GetInitialZoomGroupbox();
				GroupBox wincontrol = settings.Maps.ShowInMap.GetReplaceMainmapGroupbox(false);

				// While AlwaysAskParameter is on, the initial-zoom and replace-main-map groups are
				// disabled, because their values are asked for each time.
				Action<object, object> updateShowInMap = (s, v) =>
				{
					zoomcontrol.Enabled = !settings.Maps.ShowInMap.AlwaysAskParameter;
					wincontrol.Enabled = !settings.Maps.ShowInMap.AlwaysAskParameter;
				};
				// Only the crosshair toggle uses this callback, since the crosshair is drawn as
				// part of the dashboard rendering.
				Action<object, object> dashSettingsChanged = (s, v) => QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.DashSettingsChanged);

				var alwaysAsk = new BoolSettingControl(AppResources.MapSettingAlwaysAskParameter, settings.Maps.ShowInMap, "AlwaysAskParameter", 0) { ValueChangedAction = updateShowInMap };
				var rememberView = new BoolSettingControl(AppResources.MapSettingRememberActivetMapView, settings.Maps, "RememberSession", 0);
				var zoomCenters = new BoolSettingControl(AppResources.MapSettingZoomCentersCursor, settings.Maps, "ZoomCentersCursor", 0);
				var zoomMark = new BoolSettingControl(AppResources.MapSettingZoomMarkAfterDrop, settings.Maps, "ZoomMarkAfterDrop", 0);
				var reverseWheel = new BoolSettingControl(AppResources.MapSettingReverseMouseWheel, settings.Maps, "ReverseMouseWheelZoom", 0);
				var crosshair = new BoolSettingControl(AppResources.CrosshairInMap, settings.Maps, "MouseCrosshair", 0) { ValueChangedAction = dashSettingsChanged };
				var crosshairSize = new NumericSettingControl<string>("Crosshair size", settings.Maps, "CrosshairSize", 0, 0, 0, false);

				// Called once here so that the enabled state of the two groups matches the stored
				// value before the form is first shown.
				updateShowInMap(null, null);

				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.TextShowInMap + ":"),
					alwaysAsk,
					StandardLayouts.CenterVertical(zoomcontrol, wincontrol, VerticalAlignment.Stretch),
					StandardLayouts.Heading(AppResources.TextGeneral),
					rememberView,
					zoomCenters,
					zoomMark,
					reverseWheel,
					crosshair,
					crosshairSize
					);
			}, AppResources.MapPageTitle, 700);
		}

		private SettingsTreeGridItem CreateDashboardItem(BelviVo.Settings.Settings settings)
		{
			return new SettingsTreeGridItem(() =>
			{
				// Both dashboard settings are filled in with the built-in defaults before the
				// editors are built, so the editors always get a non-null dashboard.
				if (settings.Maps.MapDashbord == null)
				{
					settings.Maps.MapDashbord = MapWindowDashboard._defaultMapDashboard;
				}
				if (settings.Maps.NaviDashbord == null)
				{
					settings.Maps.NaviDashbord = MapWindowDashboard._defaultNaviDashboard;
				}

				var listPanel = new Panel();
				listPanel.Content = (Control)MapWindowDashboard.CreateMapSettingsControl(settings.Maps.MapDashbord);

				var mapDashboardControl = new Panel
				{
					Content = (Control)MapWindowDashboard.CreateNaviSettingsControl(settings.Maps.NaviDashbord)
				};

				var resetButton = new Wj.IFu { Text = AppResources.ResetDefaultValues };
				resetButton.Click += delegate
				{
					// After confirmation, both dashboards are set to null. They are not rebuilt
					// here: the prompt asks for a restart, and the defaults are filled in again
					// the next time this page's factory runs.
					if (Helper.MessageBoxShowYesNo(resetButton.Text + "?\n" + string.Format(AppResources.PleaseRestartAppSetting, ""), null, MessageBoxDefaultButton.OK))
					{
						settings.Maps.MapDashbord = null;
						settings.Maps.NaviDashbord = null;
					}
				};
				return StandardLayouts.GenericForm(
					StandardLayouts.Heading(AppResources.Dashboard),
					listPanel,
					mapDashboardControl,
					StandardLayouts.HorizontalTight(resetButton)
					);

			}, AppResources.Dashboard, 710);
		}

		/// <summary>
		/// Opens the settings as a resizable modal dialog, 600 by 570, with only a Close button. It
		/// normally starts on the last page shown. InitTab.Search overrides that with 400, which is
		/// the id of the search node.
		/// </summary>
		internal static async Task o45(InitTab inittab = InitTab.Default)
		{
			var settings = (BelviVo.Settings.Settings)QvxApp.Settings;
			int tab = settings.SettingsControlTab;

			if (inittab == InitTab.Search)
				tab = (int)inittab;

			var msett = new MainSettings(settings, tab);

			var Dialog = new DialogEx(AppResources.MainSettingsPageTitle, AppResources.MainSettingsPageTitle, msett, AppResources.CloseButton)
			{
				Size = new Eto.Drawing.Size(600, 570)

			};

			Dialog.Resizable = true;
			Dialog.OnlyCloseButton();
			Dialog.AbortButton.Text = AppResources.CloseButton;
			// Saving is tied to Closing, so settings are written however the dialog is dismissed.
			Dialog.Closing += MainSettings.OnDialogClosing;

			await Dialog.ShowModalAsync();
		}

		/// <summary>
		/// Values other than Default are node ids. Default (0) is never used as an id because it
		/// keeps the stored tab.
		/// </summary>
		public enum InitTab : int
		{
			Default = 0,
			Search = 400,
		}

		private static void OnDialogClosing(object s, EventArgs e)
		{
			// Saves every setting held in QvxApp, not just those edited in this dialog.
			QvxApp.SaveSettings(false);

		}
	}
}
