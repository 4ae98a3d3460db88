/*
 * Keeps the map-related user settings as one object of plain get/set properties that
 * Newtonsoft.Json can serialize, with nested classes for a saved session, terrain (DEM)
 * parameters, show-in-map behaviour and test switches. Members marked JsonIgnore, such as
 * TestDebug and RenderScaleFactor, are left out of the JSON. Defaults come from field
 * initializers, so a new instance already holds usable values before any JSON is applied. Some
 * nested classes also build their own Eto.Forms group boxes: each setting control gets the owning
 * object and a property name, which ties that control to that one property of the settings object.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.Dashboard;

namespace BelviVo.Settings
{
    /// <summary>
    /// Root settings object; every nested settings object it owns is reached through a property
    /// below, so serializing this class serializes them too.
    /// </summary>
    public class MapSettings
    {
        /// <summary>
        /// Snapshot of a map session: an identifier, the project and its items; LastSession below
        /// holds one of these.
        /// </summary>
        public class Session
        {           
            //String
            private string uid;

            // Project
            private Project project;

            // List<ProjectItem>
            private List<ProjectItem> projectItems;
            public string Uid
            {
                get { return uid; }
                set
                {
                    uid = value;
                }
            }

            public Project Project
            {
                get { return project; }
                set
                {
                    project = value;
                }
            }

            public List<ProjectItem> ProjectItems
            {
                get { return projectItems; }
                set { projectItems = value; }
            }

            /// <summary>
            /// Builds a new Session on every read and queries the view-model database each time, so
            /// two reads give two separate objects.
            /// </summary>
            public static Session DefaultSession
            {
                get
                {
                    // The cast expects the factory to return a ViewModel for this database type;
                    // any other type throws InvalidCastException here.
                    ViewModel dbmodel = (ViewModel)QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.ViewModel);
                    MapItem mark;
                    // Screens taller than 1200 get the high-resolution default map entry; a screen
                    // 1080 high gets the plain "DefaultMap" entry.
                    if (EtoHelper.MainScreen.Bounds.Height > 1200)
                        mark = dbmodel.FindFirstMark("DefaultMapHighRes", EnumsConsts.eDatatypes.Map, 0) as MapItem;
                    else
                        mark = dbmodel.FindFirstMark("DefaultMap", EnumsConsts.eDatatypes.Map, 0) as MapItem;
                    // The "as" casts above give null when the found mark is not a MapItem; that
                    // mark, null or not, is what the uid is built from.
                    var uid = UID.Create(new MapEx(mark, dbmodel));
                    var session = new Session();
                    session.Project = new Project { Name = "Default" };
                    session.ProjectItems = new List<ProjectItem>();
                    // Two items: the default map keyed by its uid, with Flags 2, latitude 51.0,
                    // longitude 10.5 and altitude 4233091; then a source named "Modern Topo" with
                    // Flags 1 at latitude and longitude 0.
                    session.ProjectItems.Add(new ProjectItem() { Source = uid.ToString(), Flags = 2, Lat = 51.0, Lon = 10.5,Alt = 4233091 });
                    session.ProjectItems.Add(new ProjectItem() { Source = "Modern Topo", Flags = 1, Lat = 0.0, Lon = 0.0 });
                    return session;
                }
            }
        }

        /// <summary>
        /// Terrain settings, plus a group box that edits them in place.
        /// </summary>
        public class DemParamters
        {
            private int meshSegments = 8; // 4,8,16,32 --> terrain mesh grid size  "Model geometric accuracy"
            private int elevationFactorPercent = 100; // 0-200 -> 100% = normal
            public int MeshSegments { get { return meshSegments; } set { meshSegments = value; } }
            public int ElevationFactorPercent { get { return elevationFactorPercent; } set { elevationFactorPercent = value; } }

            public GroupBox GetGroupBox(Action<object, object> changed)
            {
                // Both steppers forward every edit to the same changed callback from the caller,
                // so one handler sees changes to either value.
                var meshSegmentsNumStepper = new NumericStepperSettingControl(AppResources.SettingMeshSegmentCount, this,("MeshSegments"), 4, 64, 0, 4, 0, 110, 60) { ValueChangedAction = changed };
                var elevationFactorPercentStepper = new NumericStepperSettingControl(AppResources.SettingElevFactor, this, ("ElevationFactorPercent"), 10, 1000, 0, 10, 0, 110, 60) { ValueChangedAction = changed };

                GroupBox g = new GroupBox();
                g.Text = AppResources.SettingDemGroup;
                // The box is hidden unless the account state reports online maps as active, but it
                // is built and returned in either case, so callers can add it without checking.
                g.Visible=RedistDependentFunctions.IsOnlineMapActive( QvxApp.AccountManager.CurrentState);

                g.Content = StandardLayouts.CenterVertical( meshSegmentsNumStepper, elevationFactorPercentStepper);
                return g;
            }
        }

        /// <summary>
        /// Describes how content is put into a map: which window, where to zoom first, whether to
        /// ask each time, and whether to replace the main map.
        /// </summary>
        public class ShowInMapParameters
        {
            public enum InitialZoomEnum { Firstpoint, Extent, Current }
            public enum WhichWinEnum { CurrentOverlay, New }

            /// <summary>
            /// whichWin has no initializer, so it starts at the first enum value, CurrentOverlay;
            /// the other defaults are Extent zoom, no asking, replace main map on and globe off.
            /// </summary>
            private WhichWinEnum whichWin;
            private InitialZoomEnum initialZoom = InitialZoomEnum.Extent;
            private bool alwaysAsk;
            private bool replaceMainmap = true;
            private bool globe;
            private LocationArea mapDetalForNewMap;
            public WhichWinEnum WhichWin { get { return whichWin; } set { whichWin = value; } }
            public InitialZoomEnum InitialZoom { get { return initialZoom; } set { initialZoom = value; } }
            public bool AlwaysAskParameter { get { return alwaysAsk; } set { alwaysAsk = value; } }
            public bool ReplaceMainmap { get { return replaceMainmap; } set { replaceMainmap = value; } }
            public Worldmodes OpenNewMapWorldmode { get { return default(Worldmodes); } }
            public bool Globe { get { return globe; } set { globe = value; } }

            /// <summary>
            /// Builds the window-choice box with the options New and CurrentOverlay, then nests the
            /// replace-main-map checkbox under them.
            /// </summary>
            public GroupBox GetReplaceMainmapGroupbox(bool isglobe = false)
            {
                // Each checkbox sits in a panel indented 16 on the left; the panels, not the
                // checkboxes, are what the action below enables or disables.
                Panel replaceMainmapControl = new Panel().Apply(p => p.Padding = new Eto.Drawing.Padding(16, 0,0,0)).Apply(p => p.Content = new BoolSettingControl(AppResources.SettingReplaceMainmap, this, ("ReplaceMainmap"), 0));
                Panel worldmodeControl = new Panel().Apply(p => p.Padding = new Eto.Drawing.Padding(16, 0,0,0)).Apply(p => p.Content = new BoolSettingControl(AppResources.SettingGlobe, this, ("OpenNewMapWorldmode"), 0));

                // Called with the chosen value, which is cast to WhichWinEnum: New enables the
                // world-mode panel, and CurrentOverlay enables the replace panel unless isglobe is
                // true. With isglobe false, choosing CurrentOverlay disables world mode and
                // enables replace.
                var action = new Action<object, object>((s, v) =>
                {
                    worldmodeControl.Enabled = (WhichWinEnum)v == WhichWinEnum.New;
                    replaceMainmapControl.Enabled = !isglobe && (WhichWinEnum)v == WhichWinEnum.CurrentOverlay;
                });

                // Null when QvxApp.ActualVersion.NotYet returns true for the given flag; otherwise
                // a two-element list, one entry per option in the order passed below.
                List<bool> worldModesButtons = QvxApp.ActualVersion.NotYet(Wj.Qjd.MultiMapwindows) ? null : new List<bool>() {false, true };

                // The Content cast expects the group box to lay out its options in a StackLayout;
                // the replace panel is appended after those options.
                GroupBox whichwindowbox = new EnumSettingGroupboxControl<WhichWinEnum>(QvLoc.Resources.Resources7.r3403, this, ("WhichWin"),
                             new List<WhichWinEnum>() { WhichWinEnum.New, WhichWinEnum.CurrentOverlay }, new List<string>() { QvLoc.Resources.Resources7.r3405, AppResources.SettingCurrentMapwindow }, worldModesButtons, Orientation.Vertical, action);
                (whichwindowbox.Content as StackLayout).Items.Add(new StackLayoutItem(replaceMainmapControl));
                return whichwindowbox;
            }

            /// <summary>
            /// Binds InitialZoom like GetInitialZoomWithFirstpoint, but leaves Firstpoint out of
            /// the options.
            /// </summary>
            public GroupBox GetInitialZoomGroupbox()
            {
                return new EnumSettingGroupboxControl<InitialZoomEnum>(AppResources.SettingInitialZoom, this, ("InitialZoom"),
                    new List<InitialZoomEnum>() { InitialZoomEnum.Current, InitialZoomEnum.Extent }, new List<string>() { AppResources.SettingInitialZoomCurrent, AppResources.SettingInitialZoomExtent, AppResources.SettingInitialZoomStartpoint }, null, Orientation.Vertical, null);
            }

            /// <summary>
            /// Offers Current, Extent and Firstpoint in that order; labels pair with options by
            /// position.
            /// </summary>
            public GroupBox GetInitialZoomWithFirstpoint()
            {
                return new EnumSettingGroupboxControl<InitialZoomEnum>(AppResources.SettingInitialZoom, this, ("InitialZoom"),
                    new List<InitialZoomEnum>() { InitialZoomEnum.Current, InitialZoomEnum.Extent, InitialZoomEnum.Firstpoint }, new List<string>() { AppResources.SettingInitialZoomCurrent, AppResources.SettingInitialZoomExtent, AppResources.SettingInitialZoomStartpoint }, null, Orientation.Vertical, null);
            }

            /// <summary>
            /// Not serialized, so after loading from JSON this stays null until code sets it.
            /// </summary>
            [JsonIgnore]
            public LocationArea MapDetalForNewMap
            {
                get { return mapDetalForNewMap; }
                set { mapDetalForNewMap = value; }
            }

            /// <summary>
            /// MemberwiseClone copies fields shallowly: enums and bools become independent, while
            /// MapDetalForNewMap, if LocationArea is a reference type, is shared by both copies.
            /// </summary>
            public ShowInMapParameters Clone()
            {
                return this.MemberwiseClone() as ShowInMapParameters;
            }

            /// <summary>
            /// Shared static presets held in public static fields; changing a property on one
            /// changes it for every caller, so callers needing a variant should Clone one first.
            /// </summary>
            public static ShowInMapParameters JustAddToMapFirstpoint = new ShowInMapParameters() { WhichWin = WhichWinEnum.CurrentOverlay, InitialZoom = InitialZoomEnum.Firstpoint, AlwaysAskParameter = false };
            public static ShowInMapParameters JustAddToMapExtent = new ShowInMapParameters() { WhichWin = WhichWinEnum.CurrentOverlay, InitialZoom = InitialZoomEnum.Extent, AlwaysAskParameter = false };
            public static ShowInMapParameters JustAddToMapCurrent = new ShowInMapParameters() { WhichWin = WhichWinEnum.CurrentOverlay, InitialZoom = InitialZoomEnum.Current, AlwaysAskParameter = false };
            /// <summary>
            /// ReplaceMainmap already defaults to true, so setting it here and in the next preset
            /// only states it outright.
            /// </summary>
            public static ShowInMapParameters OpenNewMainmap = new ShowInMapParameters() { WhichWin = WhichWinEnum.New, InitialZoom = InitialZoomEnum.Extent, AlwaysAskParameter = false, ReplaceMainmap = true };
            public static ShowInMapParameters ReplaceMainmapCurrent = new ShowInMapParameters() { WhichWin = WhichWinEnum.CurrentOverlay, InitialZoom = InitialZoomEnum.Current, AlwaysAskParameter = false, ReplaceMainmap = true };
        }

        /// <summary>
        /// Switches for testing; because TestDebug is JsonIgnore, they are neither saved nor loaded
        /// and start at these defaults in every new instance.
        /// </summary>
        public class TestDebugParameters
        {
            private bool autoCreateTiles = true; // false, if no local tile files should be written
            private bool noLevelChange;
            private bool useInternalCaches = true;
            private bool noRtreeChecks;
            private bool debugRects;
            public bool AutoCreateTiles { get { return autoCreateTiles; } set { autoCreateTiles = value; } }
            public bool NoLevelChange { get { return noLevelChange; } set { noLevelChange = value; } }
            public bool UseInternalCaches { get { return useInternalCaches; } set { useInternalCaches = value; } }
            public bool NoRtreeChecks { get { return noRtreeChecks; } set { noRtreeChecks = value; } }
            public bool DebugRects { get { return debugRects; } set { debugRects = value; } }
        }

        private TestDebugParameters testDebug = new TestDebugParameters();

        [JsonIgnore]
        public TestDebugParameters TestDebug { get { return testDebug; } set { testDebug = value; } }

        private bool textureQualityLinear = true;

        public bool TextureQualityLinear { get { return textureQualityLinear; } set { textureQualityLinear = value; } }

        private bool textureLightShader = true;

        public bool TextureLightShader { get { return textureLightShader; } set { textureLightShader = value; } }

      
        /// <summary>
        /// Under JsonIgnore and Obsolete, so its value is never written to or read from JSON and
        /// lasts only in memory.
        /// </summary>
        private int textureSize = 0;
        [Obsolete("dont use anymore")]
        [JsonIgnore]
        public int TextureSizeOld { get { return textureSize; } set { textureSize = value; } }

        /// <summary>
        /// The JSON name comes from the property, MaxConcurrentTileJobs, not from this field's
        /// name.
        /// </summary>
        private int maxConcurrentJobs = 4;

        public int MaxConcurrentTileJobs { get { return maxConcurrentJobs; } set { maxConcurrentJobs = value; } }

        private int multipassSamples = 3; // 1->Not Anti-Aliased; 2; 3; 4

        public int MultipassSamples { get { return multipassSamples; } set { multipassSamples = value; } }

        private bool useShader150 = true;
        public bool UseShader150 { get { return useShader150; } set { useShader150 = value; } }

        private bool qmvExpertEditMode;
        public bool QmvExpertEditMode { get { return qmvExpertEditMode; } set { qmvExpertEditMode = value; } }

        private bool qmvRenderUmknown;
        public bool QmvRenderUmknown { get { return qmvRenderUmknown; } set { qmvRenderUmknown = value; } }

        private bool qmvRefresh;
        public bool QmvRefresh { get { return qmvRefresh; } set { qmvRefresh = value; } }

        private int regionToCache = 1;
        public int RegionToCache { get { return regionToCache; } set { regionToCache = value; } }

        private string renderTheme = "";

        public string DefaultRenderThemeName { get { return renderTheme; } set { renderTheme = value; } }

        private DrawingEntityType newDrawingType = DrawingEntityType.Polygon;

        public DrawingEntityType NewDrawingType { get { return newDrawingType; } set { newDrawingType = value; } }

        private int tileSegmentCount = 8;    //  curves horizontal 8, else 4 (smoother at low zoom, but more CPU when new tiles load) 

        public int TileSegmentCount { get { return tileSegmentCount; } set { tileSegmentCount = value; } }

        private float scaleFactor = 1;
        public float UserScaleFactor { get { return scaleFactor; } set { scaleFactor = value; } }

        private int levelOffset;
        public int LevelOffset { get { return levelOffset; } set { levelOffset = value; } }

        
        /// <summary>
        /// Recomputed on every read as the user factor times the screen DPI factor: a user factor
        /// of 1.5 on a screen with DPI factor 2 gives 3. It is left out of JSON, so a saved value
        /// can't override the current screen.
        /// </summary>
        [JsonIgnore]
        public float RenderScaleFactor { get { return UserScaleFactor * EtoHelper.ScreenDpiFactor; } }

        private bool mouseCrosshair;
        public bool MouseCrosshair { get { return mouseCrosshair; } set { mouseCrosshair = value; } }

        private string crosshairSize;
        public string CrosshairSize { get { return crosshairSize; } set { crosshairSize = value; } }

        /// <summary>
        /// Both dashboards start null; nothing in this class creates them.
        /// </summary>
        private MapWindowDashboard mapDashboard;
        public MapWindowDashboard MapDashbord { get { return mapDashboard; } set { mapDashboard = value; } }

        private MapWindowDashboard naviDashboard;
        public MapWindowDashboard NaviDashbord { get { return naviDashboard; } set { naviDashboard = value; } }

        private bool rememberSession = true;
        public bool RememberSession { get { return rememberSession; } set { rememberSession = value; } }
        /// <summary>
        /// Null until assigned; DefaultSession offers a separately built starting session.
        /// </summary>
        private Session lastSession;
        public Session LastSession { get { return lastSession; } set { lastSession = value; } }

        /// <summary>
        /// The nested settings objects start non-null, so ShowInMap and Dem can be read without a
        /// null check unless JSON or code sets them to null.
        /// </summary>
        private ShowInMapParameters showInMapParameters = new ShowInMapParameters();
        public ShowInMapParameters ShowInMap { get { return showInMapParameters; } set { showInMapParameters = value; } }

        private DemParamters demParamters = new DemParamters();
        public DemParamters Dem { get { return demParamters; } set { demParamters = value; } }

        /// <summary>
        /// Auto-properties like this one and the lists further down have no initializer and stay
        /// null when JSON supplies no value.
        /// </summary>
        public Dictionary<DefaultStyles.StyleTypes, IMarkStyle> UserStyles { get; set; }

        private List<Tuple<string, string, int>> recentShown; // Item1 uid, Item2 color, Item3 style
        public List<Tuple<string, string, int>> RecentShown { get { return recentShown; } set { recentShown = value; } }

        private bool zoomCentersCursor=true;
        public bool ZoomCentersCursor { get { return zoomCentersCursor; } set { zoomCentersCursor = value; } }

        private bool zoomMarkAfterDrop =true;
        public bool ZoomMarkAfterDrop { get { return zoomMarkAfterDrop; } set { zoomMarkAfterDrop = value; } }

        private bool pmTreemodeDatatype =true;
        public bool PMTreemodeDatatype { get { return pmTreemodeDatatype; } set { pmTreemodeDatatype = value; } }

        private bool pmHighlightSelectedInMap=true;
        public bool PMHighlightSelectedInMap { get { return pmHighlightSelectedInMap; } set { pmHighlightSelectedInMap = value; } }

        private bool reverseMouseWheelZoom;
        public bool ReverseMouseWheelZoom { get { return reverseMouseWheelZoom; } set { reverseMouseWheelZoom = value; } }

        private string qmzKey = "";
        public string QmzKey { get { return qmzKey; } set { qmzKey = value; } }

        public List<string> DontShowLegendOnLoad { get; set; }
        public List<LocalDem> LocalDems { get; set; }

        /// <summary>
        /// Remembers the style type last picked in GetMarkStylePicker for the life of this object;
        /// it starts at markstyle_highlight.
        /// </summary>
        [JsonIgnore]
        private DefaultStyles.StyleTypes _choice = DefaultStyles.StyleTypes.markstyle_highlight;

        /// <summary>
        /// Builds a style editor: a drop-down of style types, a panel holding the style panel for
        /// the selected type, and a reset link. The returned layout stacks a hint, the picker, a
        /// blank label, the panel and the reset link from top to bottom.
        /// </summary>
        public Control GetMarkStylePicker()
        {
            Control control = null;
            var panel = new Panel();
            var picker = new EnumDropDown<DefaultStyles.StyleTypes>();
            // Attached before SelectedValue is assigned below, so that assignment also goes
            // through this handler whenever it changes the selection.
            picker.SelectedValueChanged += (a, b) =>
            {
                // Writes the choice back to _choice, so the next call on the same object opens at
                // the same type.
                _choice = picker.SelectedValue;
                control = StyleControl.CreateEmpyPanel(picker.SelectedValue);
                panel.Content = control;
            };
            picker.SelectedValue = _choice;
            var reset = new LinkButton() { Text = AppResources.MarksResetColorsPopup };
            // Styles are reset only when the user answers yes; the panel is then rebuilt for the
            // currently selected type so it reflects the reset.
            reset.Click += (s, e) =>
            {
                if (!Helper.MessageBoxShowYesNo(AppResources.MarksResetColorsPopup, null, MessageBoxDefaultButton.OK))
                    return;
                DefaultStyles.ResetUserStyles();
                control = StyleControl.CreateEmpyPanel(picker.SelectedValue);
                panel.Content = control;
            };
            // The empty Label takes a row of its own between the picker and the style panel.
            return StandardLayouts.VerticalMargin(new Label(){Text=AppResources.MarksDefaultHint}, picker, new Label(), panel, reset);
        }

        public Control Old_GetMarkStyleHighlightPicker()
        {
            var panel = new Panel();
            var p = new Label();
            p.Text = AppResources.MarksDefaultHint;
            var option = new OptionPicker<DefaultStyles.StyleTypes>("", 0, 0, 0);
            return null;
        }
    }
}
