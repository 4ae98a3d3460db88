using System;
using System.Threading;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Db;
using BelviVo.UI;
using SylaNor.Maps.Dashboard;

namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        private NaviManager _naviManager;
        private IGpsDataProvider _gps;
        private IGpsDataProvider _resumeGps;
        private bool _isRunning;
        private RunLoopFlags _runLoopFlags;
        private readonly object _runLoopLock = new object();
        private readonly AutoResetEvent _signalLoop = new AutoResetEvent(false);
        private bool? _hasLocation;
        private bool _nextIsFP = true;
        private DateTime _lastManualDragged;
        private MapWindowDashboard _dashboard;

        public MyLocationManager()
        {
            CreateCommands();
            UpdateCommands();
        }

        /// <summary>
        /// The last position reported by the GPS source, or null before the first one.
        /// </summary>
        public Coordinate Location { get; private set; }

        /// <summary>
        /// The track the positions are logged into while logging to the database is on.
        /// </summary>
        public TrackEx TrackLog { get; private set; }

        /// <summary>
        /// The navigation dashboard, built from the map settings on first use.
        /// </summary>
        public MapWindowDashboard Dashboard
        {
            get
            {
                if (_dashboard == null)
                    _dashboard = MapWindowDashboard.GetDashboardToEdit(QvxApp.Settings.Maps);
                return _dashboard;
            }
        }

        /// <summary>
        /// True while the location loop runs.
        /// </summary>
        public bool IsActive => _isRunning;

        public bool HasLocation => IsGpsLocationValid(Location);

        public string ActiveGpsName => _gps?.Name;

        public StatusButtonEx StopGpsCommand { get; private set; }
        public StatusButtonEx GpsOnlineCommand { get; private set; }
        public StatusButtonEx MOBCommand { get; private set; }
        public StatusButtonEx CenterLocatonCommand { get; private set; }
        public StatusButtonEx GpsInfosCommand { get; private set; }
        public StatusButtonEx ActivelogInfoCommand { get; private set; }
        public StatusButtonEx StartNaviCommand { get; private set; }
        public StatusButtonEx GotoCursorCommand { get; private set; }
        public StatusButtonEx GotoSelectionCommand { get; private set; }
        public StatusButtonEx ToggleAutocenterCommand { get; private set; }

        private static bool CanGoto(Selection selection)
        {
            return selection != null && selection.CanNavigate;
        }

        /// <summary>
        /// The log track was deleted: the next position opens a new one.
        /// </summary>
        public void fno()
        {
            TrackLog = null;
            _nextIsFP = true;
        }
    }
}
