/*
 * Holds an ordered list of dashboard panels for a map window and passes rendering, hit testing,
 * sizing and data updates on to those panels. The public flags and sizes are views onto individual
 * panels: each is found by its exact runtime type or by its DashElement, and the shared sizes are
 * read from the first panel. The static factories build settings controls for the map dashboard
 * and the navigation dashboard. Each control writes to the dashboard passed in and tells the maps
 * manager's render loop that dashboard settings changed. Data sent through SetData is cached per
 * element, so UpdateData and UpdateSettings can replay it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Gps;
using BelviVo.Settings;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps.World;
using Eto.Forms;


namespace SylaNor.Maps.Dashboard
{

    /// <summary>
    /// Dashboard for the map window.
    /// </summary>
    public partial class MapWindowDashboard : IRenderObject
    {

        /// <summary>
        /// Set to 70 in the static constructor and passed as an argument to every numeric stepper
        /// and slider control the two factories build.
        /// </summary>
        private static int _vp_perc;


        /// <summary>
        /// Panel order matters: the shared size getters read Panels[0], Copy pairs panels by index,
        /// and HitTest stops at the first panel that reports a hit.
        /// </summary>
        private List<IDashPanel> _panels;

        string _name;

        /// <summary>
        /// The dashboard argument must be a MapWindowDashboard, because the cast that reaches the
        /// private CursorInfos property throws otherwise. Font size is limited to 4–44 in steps of
        /// 1, and text transparency to 0–255.
        /// </summary>
        public static Control CreateMapSettingsControl(object dashboard)
        {
            // Every control in the group shares this handler. It ignores the sender and the value
            // and only raises DashSettingsChanged, so the render loop picks up whatever the
            // control wrote into the dashboard.
            Action<object, object> changed = (s, v) => QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.DashSettingsChanged);
            var group = new GroupBox();
            group.Text = AppResources.Dashboard + Wj.SJ0.Q903(902) + AppResources.MapPageTitle;
            group.Content = (Control)StandardLayouts.VerticalMargin(new object[]
            {
                StandardLayouts.CenterVertical(new object[]
                {
                    new BoolSettingControl(AppResources.CursorInfo, dashboard, Wj.SJ0.Q903(130184), 0) { ValueChangedAction = changed },
                    new FlagsSettingControl<DashElementInfos>("", ((MapWindowDashboard)dashboard).CursorInfos, Wj.SJ0.Q903(130208), Wj.SJ0.Q903(130236)) { ValueChangedAction = changed }
                }),
                new BoolSettingControl(AppResources.MouseInfo, dashboard, Wj.SJ0.Q903(130268), 0) { ValueChangedAction = changed },
                new BoolSettingControl(AppResources.ViewInfo, dashboard, Wj.SJ0.Q903(130290), 0) { ValueChangedAction = changed },
                new BoolSettingControl(AppResources.ScaleInfo, dashboard, Wj.SJ0.Q903(130314), 0) { ValueChangedAction = changed },
                new BoolSettingControl(AppResources.Tooltips, dashboard, Wj.SJ0.Q903(130336), 0) { ValueChangedAction = changed },
                new NumericStepperSettingControl(AppResources.FontSize, dashboard, Wj.SJ0.Q903(130362), 4, 44, 0, 1, 0, _vp_perc, 0) { ValueChangedAction = changed },
                new SliderSettingControl(AppResources.TextTransparency, dashboard, Wj.SJ0.Q903(130382), 0, 255, true, 0, _vp_perc, 0) { ValueChangedAction = changed }
            });
            return group;
        }

        /// <summary>
        /// Follows the same pattern as the map group, but for the navigation panels. The symbol
        /// size stepper allows 20–400 in steps of 5.
        /// </summary>
        public static Control CreateNaviSettingsControl(object dashboard)
        {
            Action<object, object> changed = (s, v) => QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.DashSettingsChanged);
            // Each toggle is created before the group, so it can be paired side by side with its
            // flags control inside a CenterVertical row.
            var gpsInfo = new BoolSettingControl(AppResources.GpsInfo, dashboard, Wj.SJ0.Q903(130396), 0) { ValueChangedAction = changed };
            var gpsInfoFlags = new FlagsSettingControl<DashElementInfos>("", ((MapWindowDashboard)dashboard).NaviCurrentInfos, Wj.SJ0.Q903(130208), Wj.SJ0.Q903(130236)) { ValueChangedAction = changed };
            var naviInstructions = new BoolSettingControl(AppResources.NaviInstructions, dashboard, Wj.SJ0.Q903(130428), 0) { ValueChangedAction = changed };
            var naviInstructionFlags = new FlagsSettingControl<DashElementInfos>("", ((MapWindowDashboard)dashboard).NaviInstructionInfos, Wj.SJ0.Q903(130208), Wj.SJ0.Q903(130236)) { ValueChangedAction = changed };
            var compass = new BoolSettingControl(AppResources.CompassNaviSyms, dashboard, Wj.SJ0.Q903(130472), 0) { ValueChangedAction = changed };
            var toolbar = new BoolSettingControl(AppResources.TouchscreenToolbar, dashboard, Wj.SJ0.Q903(130498), 0) { ValueChangedAction = changed };
            var tripInfo = new BoolSettingControl(AppResources.TripInfo, dashboard, Wj.SJ0.Q903(130532), 0) { ValueChangedAction = changed };
            var group = new GroupBox();
            group.Text = AppResources.Dashboard + Wj.SJ0.Q903(902) + AppResources.GpsNavi;
            group.Content = (Control)StandardLayouts.VerticalMargin(new object[]
            {
                StandardLayouts.CenterVertical(new object[] { gpsInfo, gpsInfoFlags }),
                StandardLayouts.CenterVertical(new object[] { naviInstructions, naviInstructionFlags }),
                new NumericStepperSettingControl(AppResources.FontSize, dashboard, Wj.SJ0.Q903(130362), 4, 44, 0, 1, 0, _vp_perc, 0) { ValueChangedAction = changed },
                compass,
                new NumericStepperSettingControl(AppResources.ParameterSymbolSize, dashboard, Wj.SJ0.Q903(130568), 20, 400, 0, 5, 0, _vp_perc, 0) { ValueChangedAction = changed },
                toolbar,
                tripInfo,
                new SliderSettingControl(AppResources.TextTransparency, dashboard, Wj.SJ0.Q903(130382), 0, 255, true, 0, _vp_perc, 0) { ValueChangedAction = changed }
            });
            return group;
        }

        /// <summary>
        /// The getter reads only the first panel and throws if Panels is null or empty. The setter
        /// pushes the value to every panel. The property is marked JsonIgnore, so the value is
        /// stored only through the serialized Panels list.
        /// </summary>
        [JsonIgnore]
        public int FontSize
        {
            get { return Panels[0].FontSize; }
            set { Panels.ForEach(p => p.FontSize = value); }
        }

        [JsonIgnore]
        public int Alpha
        {
            get { return Panels[0].Alpha; }
            set { Panels.ForEach(p => p.Alpha = value); }
        }

        [JsonIgnore]
        public int IconSize
        {
            get { return Panels[0].IconSize; }
            set { Panels.ForEach(p => p.IconSize = value); }
        }

        /// <summary>
        /// Each Show* property needs a panel of exactly that type. GetPanel returns null otherwise,
        /// and reading Hidden then throws. For example, ShowCompass on the default map dashboard
        /// fails, because that dashboard has no CompassPanel.
        /// </summary>
        [JsonIgnore]
        public bool ShowCursor
        {
            get { return !GetPanel(typeof(CursorInfoPanel)).Hidden; }
            set { GetPanel(typeof(CursorInfoPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowMouse
        {
            get { return !GetPanel(typeof(MouseInfoPanel)).Hidden; }
            set { GetPanel(typeof(MouseInfoPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowCamera
        {
            get { return !GetPanel(typeof(CameraInfoPanel)).Hidden; }
            set { GetPanel(typeof(CameraInfoPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowScale
        {
            get { return !GetPanel(typeof(MapScalePanel)).Hidden; }
            set { GetPanel(typeof(MapScalePanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowTooltip
        {
            get { return !GetPanel(typeof(ToolTipPanel)).Hidden; }
            set { GetPanel(typeof(ToolTipPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowCompass
        {
            get { return !GetPanel(typeof(CompassPanel)).Hidden; }
            set { GetPanel(typeof(CompassPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowNaviToolbar
        {
            get { return !GetPanel(typeof(NaviToolbar)).Hidden; }
            set { GetPanel(typeof(NaviToolbar)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowGpsTripPanel
        {
            get { return !GetPanel(typeof(GpsTripPanel)).Hidden; }
            set { GetPanel(typeof(GpsTripPanel)).Hidden = !value; }
        }

        /// <summary>
        /// The as cast gives null when the panel type is absent. The settings factory passes the
        /// result straight to a FlagsSettingControl.
        /// </summary>
        [JsonIgnore]
        CursorInfoPanel CursorInfos
        {
            get { return GetPanel(typeof(CursorInfoPanel)) as CursorInfoPanel; }
        }

        [JsonIgnore]
        GpsCurrentPanel NaviCurrentInfos
        {
            get { return GetPanel(typeof(GpsCurrentPanel)) as GpsCurrentPanel; }
        }

        [JsonIgnore]
        NaviInstructionsPanel NaviInstructionInfos
        {
            get { return GetPanel(typeof(NaviInstructionsPanel)) as NaviInstructionsPanel; }
        }

        [JsonIgnore]
        public bool ShowGpsCurrent
        {
            get { return !GetPanel(typeof(GpsCurrentPanel)).Hidden; }
            set { GetPanel(typeof(GpsCurrentPanel)).Hidden = !value; }
        }

        [JsonIgnore]
        public bool ShowNaviInstructions
        {
            get { return !GetPanel(typeof(NaviInstructionsPanel)).Hidden; }
            set { GetPanel(typeof(NaviInstructionsPanel)).Hidden = !value; }
        }

        /// <summary>
        /// Matches by exact runtime type, so a subclass of the requested type is not found. The
        /// first match in list order wins.
        /// </summary>
        IDashPanel GetPanel(Type type)
        {
            return Panels.Find(p => p.GetType() == type);
        }

        public List<IDashPanel> Panels
        {
            get { return _panels; }
            set { _panels = value; }
        }

		public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }

        bool _hidden;
        public bool Hidden
        {
            get { return _hidden; }
            set { _hidden = value; }
        }

        bool _renderlast;
        public bool RenderLast
        {
            get { return _renderlast; }
            set { _renderlast = value; }
        }

        /// <summary>
        /// The settings object must be a MapSettings. When no dashboard is stored, a freshly built
        /// default is saved into the settings first. The caller always gets a clone, so changes to
        /// the result leave the stored instance untouched.
        /// </summary>
        public static MapWindowDashboard GetMapWindowDashboard(object settings)
        {
            var mapSettings = (MapSettings)settings;
            if (mapSettings.MapDashbord == null)
            {
                mapSettings.MapDashbord = _defaultMapDashboard;
            }
            return mapSettings.MapDashbord.Clone();
        }

        /// <summary>
        /// Applies the same fill-then-clone rule as GetMapWindowDashboard, but to the NaviDashbord
        /// slot.
        /// </summary>
        public static MapWindowDashboard GetDashboardToEdit(object settings)
        {
            var mapSettings = (MapSettings)settings;
			if (mapSettings.NaviDashbord == null)
            {
                mapSettings.NaviDashbord = _defaultNaviDashboard;
            }

			return mapSettings.NaviDashbord.Clone();
		}

        /// <summary>
        /// Each read builds a new instance; nothing is cached.
        /// </summary>
        static internal MapWindowDashboard _defaultMapDashboard
        {
            get
            {
                var d = new MapWindowDashboard()
                {
                    Name = "Qgis Vx: " + AppResources.MapPageTitle,
                    Hidden = false
                };
                // Panels must be assigned before FontSize, because the FontSize setter iterates
                // the list. The camera panel starts hidden.
                d.Panels = new List<IDashPanel>()
                {
                    new MouseInfoPanel(),
                    new CursorInfoPanel(),
                    new CameraInfoPanel() { Hidden = true },
                    new MapScalePanel(),
                    new ToolTipPanel(),
                    new BusyPanel(),
                };

                d.FontSize = 12;
                return d;
            }
        }

        static internal MapWindowDashboard _defaultNaviDashboard
        {
            get
            {
                var d = new MapWindowDashboard()
                {
                    Name = "Qgis Vx: Navi",
                };
                // Visibility is fixed from the location manager's state at the moment the default
                // is built; later changes to that state do not update it.
                d.Hidden = !QvxApp.MyLocationManager.IsActive;
                d.Panels = new List<IDashPanel>()
                {
                    new NaviInstructionsPanel(),
                    new GpsCurrentPanel(),
                    new CompassPanel(),
                    new NaviToolbar()
                };
                // Both sizes are set after the panels exist and are applied to every panel.
                d.FontSize = 18;
                d.IconSize = 128;
                return d;
            }
        }

        /// <summary>
        /// A hidden dashboard with no panels. Render and HitTest return early because of Hidden,
        /// but FontSize, Alpha and IconSize would throw on the empty list.
        /// </summary>
        public static MapWindowDashboard Empty
        {
            get
            {
                var d = new MapWindowDashboard();
                d.Name = "Empty";
                d.Hidden = true;
                d.Panels = new List<IDashPanel>();
                return d;
            }
        }

        /// <summary>
        /// Only the parameter cache is created here. Panels stays null until it is assigned, and
        /// until then most members throw.
        /// </summary>
        public MapWindowDashboard()
        {
            _lastParameter = new Dictionary<DashElement, object[]>();
        }

        /// <summary>
        /// Copies Name, Hidden and a clone of each panel. RenderLast, Parent, the viewport and the
        /// data cache are not carried over, so the copy starts with nothing to replay in
        /// UpdateData.
        /// </summary>
        public MapWindowDashboard Clone()
        {
            var n = new MapWindowDashboard();
            n.Name = Name;
            n.Hidden = Hidden;
            n.Panels = Panels.Select(p => p.Clone()).ToList();
            return n;
        }

        /// <summary>
        /// Sizes come from other's first panel. Panels are then paired by position, so other needs
        /// at least as many panels in the same order. UpdateSettings runs last, so cached data is
        /// replayed into the panels after their settings change.
        /// </summary>
        public void Copy(MapWindowDashboard other)
        {
            FontSize = other.FontSize;
            Alpha = other.Alpha;
            for (int i = 0; i < Panels.Count; i++)
            {
                DashTextPanel.LoadDashDataFromTo(other.Panels[i], Panels[i], false);
            }
            UpdateSettings();
        }

        [JsonIgnore]
        public IMapControlQvx1 Parent { get; set; }

        /// <summary>
        /// Assigned by the Size setter and handed to every panel as its viewport size.
        /// </summary>
        Wj.qwJ _vp;

        [JsonIgnore]
        public Vector3 Size
        {
            get { throw new NotImplementedException(); }
            // Reading Size throws. Writing it builds a viewport at the origin from the truncated X
            // and Y and ignores Z: (800.7, 600.2, 0) gives (0, 0, 800, 600).
            set { _vp = new Wj.qwJ(0, 0, (int)value.X, (int)value.Y);
                Panels.ForEach(p => p.ViewportSize = _vp); }
        }

        /// <summary>
        /// Holds the last parameter array sent to each element, which UpdateData replays.
        /// </summary>
        Dictionary<DashElement, object[]> _lastParameter;
        /// <summary>
        /// Data goes to the first panel whose Element matches; if there is none, nothing is cached.
        /// A DashPopupDelegate as the first argument only installs the popup callback and returns
        /// before caching, so a replay never resends it.
        /// </summary>
        public void SetData(DashElement element, params object[] parameter)
        {
            var p = Panels.Find(x => x.Element == element);
            if (p == null)
                return;

            if(parameter != null)
            {
                if (parameter.Length > 0 && parameter[0] is DashPopupDelegate)
                {
                    p.PopupFunc = parameter[0] as DashPopupDelegate;
                    return;
                }
            }

            // A null parameter array is cached as null, and UpdateData later skips that element.
            _lastParameter[element] = parameter;

            p.SetData(parameter);
        }

        /// <summary>
        /// Replays the cached arguments with the string "Update" appended. For example, cached [a,
        /// b] is resent as SetData(element, a, b, "Update").
        /// </summary>
        public void UpdateData(DashElement element)
        {
            if (!_lastParameter.ContainsKey(element))
                return;
            if (_lastParameter[element] == null)
                return;
            var oldp = _lastParameter[element].ToList();
            oldp.Add("Update");

            SetData(element, oldp.ToArray());
        }

        /// <summary>
        /// Walks every DashElement value. Elements that never received data are skipped inside
        /// UpdateData.
        /// </summary>
        public void UpdateSettings()
        {
            var dashElementValues = System.Enum.GetValues (typeof(DashElement));
            foreach (var element in dashElementValues) 
            {
                UpdateData((DashElement)element);
			}
        }

        /// <summary>
        /// Calls Init(true) on each panel in list order.
        /// </summary>
        public void InvalidateVisuals()
        {
            Panels.ForEach(p => p.Init(true));
        }

        /// <summary>
        /// The source panel may belong to another dashboard. The target is the first local panel
        /// with the same Element, and if there is none, nothing happens.
        /// </summary>
        public void OnDashElementChanged(IDashPanel from)
        {
            var to = Panels.Find(p => p.Element == from.Element);
            if (to != null)
            {
                DashTextPanel.LoadDashDataFromTo(from, to, true);
            }
        }

        /// <summary>
        /// A hidden dashboard draws nothing. Otherwise panels draw in list order, each with the
        /// same shader parameter list.
        /// </summary>
        public void Render(List<Tuple<string,object>> shader_params)
        {
            if (Hidden)
                return;
            foreach (var panel in Panels)
            {
                panel.Render(shader_params);
            }
        }

        /// <summary>
        /// Screen coordinates are truncated to integers. The first panel that reports a hit ends
        /// the search, so panels later in the list are not tested.
        /// </summary>
        public bool HitTest(Vector3 p, Coordinate c, ref List<object> code)
        {
            if (Hidden)
                return false;

            int x = (int)p.X;
            int y = (int)p.Y;
            foreach (var panel in Panels)
            {
                if (panel.HitTest(x, y, ref code))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes each panel; the list itself keeps its entries.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in Panels) 
            {
                item.Dispose();
			}
        }

        public void ChildInvalidateVisual(IRenderObject c, Wj.qwJ viewport, bool includeChilds)
        {
        }

        public void InvalidateRenderLoop(eRenderLoopFlags flags)
        {
            throw new NotImplementedException();
        }

        public void InvalidateRenderLoop(object sender, WhatsChanging changing)
        {
            throw new NotImplementedException();
        }

        #region Not Implemented

        /// <summary>
        /// Every member in this region throws on access. JsonIgnore stops Json.NET from reading
        /// them when the dashboard is serialized.
        /// </summary>
        [JsonIgnore]
        public bool Selected
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        [JsonIgnore]
        public bool IsChanging
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        [JsonIgnore]
        public bool IsMouseOver
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        [JsonIgnore]
        public Vector3 Location
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        [JsonIgnore]
        public OpenTK.Vector4 Rotation
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }



        [JsonIgnore]
        public string Key
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        /// <summary>
        /// Runs before any static member is used, so both settings factories see _vp_perc as 70.
        /// </summary>
        static MapWindowDashboard()
        {
            _vp_perc = 70;
        }

    }
}
