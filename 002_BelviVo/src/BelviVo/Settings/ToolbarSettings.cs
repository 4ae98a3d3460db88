namespace BelviVo.Settings
{
    /// <summary>
    /// One flag per toolbar, true meaning shown. Properties only wrap their fields, with no
    /// validation or change notification, so callers must reapply the layout themselves after a
    /// change.
    /// </summary>
    public class ToolbarSettings
    {
        public bool MainPlanning
        {
            get => mainPlanning;
            set => mainPlanning = value;
        }

        public bool MainEdit
        {
            get => mainEdit;
            set => mainEdit = value;
        }

        public bool MainNavigate
        {
            get => mainNavigate;
            set => mainNavigate = value;
        }

        public bool MainSettings
        {
            get => mainSettings;
            set => mainSettings = value;
        }

        public bool MainWindows
        {
            get => mainWindows;
            set => mainWindows = value;
        }

        public bool MainSearchPM
        {
            get => mainSearchPM;
            set => mainSearchPM = value;
        }

        public bool XplorerDefault
        {
            get => xplorerDefault;
            set => xplorerDefault = value;
        }

        public bool MapDefault
        {
            get => mapDefault;
            set => mapDefault = value;
        }

        public bool MapZoom
        {
            get => mapZoom;
            set => mapZoom = value;
        }

        public bool MapEdit
        {
            get => mapEdit;
            set => mapEdit = value;
        }

        /// <summary>
        /// Kept as its own flag, separate from the other map bars, so it can be hidden alone.
        /// </summary>
        public bool MapGoogleEarthToolbar
        {
            get => mapGoogleEarthToolbar;
            set => mapGoogleEarthToolbar = value;
        }

        public bool MapMultimapToolbar
        {
            get => mapMultimapToolbar;
            set => mapMultimapToolbar = value;
        }
        
        /// <summary>
        /// Every toolbar starts visible; a flag is false only after a caller sets it, so a fresh
        /// instance shows the full layout.
        /// </summary>
        public ToolbarSettings()
        {
            mainPlanning = true;
            mainEdit = true;
            mainNavigate = true;
            mainSettings = true;
            mainWindows = true;
            mainSearchPM = true;
            xplorerDefault = true;
            mapDefault = true;
            mapZoom = true;
            mapEdit = true;
            mapGoogleEarthToolbar = true;
            mapMultimapToolbar = true;
        }

        /// <summary>
        /// Fields default to false before the constructor runs; a new toolbar flag must also be set
        /// in the constructor or it starts hidden, unlike the others.
        /// </summary>
        private bool mainPlanning;
        private bool mainEdit;
        private bool mainNavigate;
        private bool mainSettings;
        private bool mainWindows;
        private bool mainSearchPM;
        private bool xplorerDefault;
        private bool mapDefault;
        private bool mapZoom;
        private bool mapEdit;
        private bool mapGoogleEarthToolbar;
        private bool mapMultimapToolbar;

        /// <summary>
        /// The default button of the groups that have no setting of their own.
        /// </summary>
        public bool DefaultButton { get; set; } = true;
    }
}
