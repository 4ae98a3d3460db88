/*
 * Runs the desktop application's lifetime on Eto.Forms: startup, opening files, version changes,
 * error handling and shutdown. The constructor sets up OEM configuration and the active version.
 * OnInitialized shows a splash screen and awaits InitQv, which works out the home folder, loads
 * both ini files, then builds directories and managers in dependency order and stores them in
 * static properties that the rest of the program reads. Only when InitQv succeeds are the main
 * window, command-line files, update checks and account sync started. UnInitQv stops managers and
 * writes settings unless QuitWithError has suppressed that, and unhandled exceptions are logged,
 * optionally reported, shown, and end in Shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Dems;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.Import;
using BelviVo.Native;
using BelviVo.Oem;
using BelviVo.Renderthemes;
using BelviVo.Settings;
using BelviVo.Update;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using ZensaLix.Usb;
using BelviVo.Gps;
using BelviVo.Live;
using SylaNor.Maps.Source;
using QvxItinero;
using Wj;

namespace BelviVo
{
    public partial class QvxApp : Application
    {
        /// <summary>
        /// Command-line arguments kept until OnInitialized, which passes a non-empty array to
        /// OpenFiles once the main window is shown.
        /// </summary>
        private string[] _args;
        /// <summary>
        /// Message of the last unhandled exception that was shown; a repeat with the same message
        /// skips logging, reporting and the dialog but still shuts down.
        /// </summary>
        private string _error;

        #region Ctor

        /// <summary>
        /// Order matters: OemConfig must be set before ActualVersion reads OemConfig.None, and Name
        /// comes from that version. The ActualVersion setter runs OnActualVersionChanged when the
        /// value differs; no main window exists yet, so that handler stops before the menu and
        /// status updates.
        /// </summary>
        public QvxApp(Platform a_platform, string[] a_args)
            : base(a_platform)
        {
            Style = SJ0.Q903(131834);
            _args = a_args;
            PlatformDependant.Host = PlatformDependant.HostApp.Dorvafen;
            OemConfig = new Dorvafen();
            PlatformDependant.IsDORVAFEN = true;
            ActualVersion = OemConfig.None;
            Name = ActualVersion.Name;
        }

        #endregion

        #region OnNotificationActivated

        protected override void OnNotificationActivated(Eto.Forms.NotificationEventArgs a_args)
        {
            // UserData is read as one string of paths separated by Environment.NewLine; empty
            // entries are dropped, so a blank line between two paths still yields two files. The
            // notification ID becomes the source label in the diagnose log.
            string[] files = ((string)a_args.UserData).Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            OpenFiles(files, a_args.ID);
        }

        #endregion

        #region OnInitialized

        /// <summary>
        /// async void, so the awaited steps run after the override returns. The startup event is
        /// recorded at the end whether or not initialization succeeded.
        /// </summary>
        protected override async void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            SplashScreen.Show(MainForm);

            // On false the main window is never created and the splash is not closed here; the
            // failing paths in InitQv either start QuitWithError's timer or leave
            // ShutDownNoQuestions set.
            if (await InitQv())
            {
                MainForm = new MainWindow();
                MainForm.Show();
                SplashScreen.Close();

                // Files run after the main window exists, because OpenFiles returns early while
                // MainWindow is null.
                if (_args.Length != 0)
                    await OpenFiles(_args, SJ0.Q903(180124));

                // Automatic update checks and account sync start only for a logged-in account;
                // otherwise YFl.p5A runs instead.
                if (AccountManager.IsLoggedIn())
                {
                    UpdateQv.StartAutoCheck();
                    AccountManager.StartAutoSync();
                }
                else
                {
                    YFl.p5A();
                }
            }

            tFO.f5R(tFO.ebf.AppStart, "", 0, "");
        }

        #endregion

        #region OnUnhandledException

        protected override void OnUnhandledException(Eto.UnhandledExceptionEventArgs e)
        {
            // Diagnose is created inside InitQv, so any exception raised before that point is
            // ignored here and does not trigger a shutdown.
            if (Diagnose == null) //falls es schon zu Beginn knallt
                return;

            String message;

            // Exception objects that are not of type Exception fall through, with no dialog and no
            // shutdown.
            if (e.ExceptionObject is Exception ex)
            {
                if (_error != ex.Message)
                {
                    _error = ex.Message;

                    message = HelperX.CreateExeptionMessage(ex, true, null);

                    Diagnose.AddEvent(SJ0.Q903(131860), EventType.Exception, message.ToString(), false);

                    String text;
                    // With bug reports enabled the report is sent and the dialog shows the message
                    // cut to 400 characters; otherwise the dialog shows the full message after the
                    // hint text.
                    if (Settings.General.SendBugReports)
                    {
                        BugReport.SendBugReport(message, ex.GetType().ToString(), true);
                        String extraMessage = AppResources.SendBugReportHint1;
                        text = String.Format(AppResources.TextAppMustQuit, message.Ellipse(400, false, false) + SJ0.Q903(6586) + extraMessage);
                    }
                    else
                    {
                        String extraMessage = AppResources.SendBugReportHint2;
                        text = extraMessage + SJ0.Q903(6586) + String.Format(AppResources.TextAppMustQuit, message);
                    }

                    MessageBox.Show(text, MessageBoxType.Error);
                }

                // Runs for every Exception, including repeats, and quits without asking the user
                // any questions.
                Shutdown(true);
            }
        }

        #endregion

        #region Manager

        /// <summary>
        /// Shared application state read throughout the program. Most setters are private and are
        /// assigned once in InitQv, so these are null until it has run; OemConfig, Settings and
        /// SettingsUser can also be replaced from outside.
        /// </summary>
        public static g77 OemConfig { get; set; }
        public static Settings.Settings Settings { get; set; }
        public static SettingsUser SettingsUser { get; set; }
        public static MapsManager MapsManager { get; private set; }
        public static XplorerManager XplorerManager { get; private set; }
        public static CommandManager CommandManager { get; private set; }
        public static UndoManager UndoManager { get; private set; }
        public static Wj.HFA AccountManager { get; private set; }
        public static MyLocationManager MyLocationManager { get; private set; }
        public static LiveManager LiveManager { get; private set; }
        public static ConnectionManager ConnectionManager { get; private set; }

        /// <summary>
        /// Derived from MainForm on every read; null before OnInitialized creates the window or if
        /// the form is of another type.
        /// </summary>
        public static MainWindow MainWindow => Application.Instance.MainForm as MainWindow;

        public static MarkStyleFactory<Bitmap> StyleFactory { get; private set; }

        public static IFileOperations FileOperations { get; private set; }
        public static IDbOperations DatabaseFactory { get; private set; }
        public static DeviceManager DeviceManager { get; private set; }
        public static IDiagnose Diagnose { get; private set; }
        public static DropManager NetDropManager { get; private set; }

        #endregion

        #region Versions

        private static SjY _actualVersion;

        /// <summary>
        /// Assigning a value that differs from the stored one triggers OnActualVersionChanged;
        /// assigning the same value does nothing more.
        /// </summary>
        internal static SjY ActualVersion
        {
            get => _actualVersion;
            set
            {
                bool changed = _actualVersion != value;
                _actualVersion = value;
                if (changed)
                    OnActualVersionChanged();
            }
        }

        /// <summary>
        /// Work is marshalled to the UI thread through Invoke. Writeable database flags are
        /// recomputed from the new version first, and the menu and status bar are rebuilt only when
        /// a main window exists.
        /// </summary>
        internal static void OnActualVersionChanged()
        {
            Application.Instance.Invoke(() =>
            {
                PlatformDependant.WriteableDbs = ActualVersion.y1hd(Qjd.WriteableDbs);
                Pjf.HlW(ActualVersion);

                if (MainWindow == null)
                    return;

                MainWindow.CreateMenu();
                MainWindow.UpdateStatusVersion();
            });
        }

        private static MagVarWmm _mag;

        /// <summary>
        /// Created lazily on first read with the current FileOperations; a read before InitQv
        /// assigns FileOperations builds the calculator with null.
        /// </summary>
        public static MagVarWmm MagVarCalculator
        {
            get
            {
                if (_mag == null)
                    _mag = new MagVarWmm(FileOperations);
                return _mag;
            }
        }

        /// <summary>
        /// Combines the version text and the executing assembly's version for display.
        /// </summary>
        public static string NameVersion => ActualVersion.ToString() + SJ0.Q903(8966) + HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly());

        #endregion

        #region Vars

        #region Dirs

        /// <summary>
        /// Folder paths assigned in InitQv, all below HomeDir except DownloadsDir, which comes from
        /// the file system helper.
        /// </summary>
        public static string HomeDir { get; set; }
        public static string DownloadsDir { get; set; }
        public static string DbRoot { get; set; }
        public static string MapsRoot { get; set; }
        public static string MapCacheRoot { get; set; }
        public static string PackageRoot { get; set; }
        public static string RoutingRoot { get; set; }
        public static string RenderthemeRoot { get; set; }
        public static string ExportRoot { get; set; }
        public static string ImportRoot { get; set; }
        public static string TempDir { get; set; }
        public static string SymbolsDir { get; set; }

        #endregion

        #region INI

        /// <summary>
        /// Paths of the shared and the per-user settings files, set once HomeDir is known;
        /// SaveSettings writes both.
        /// </summary>
        internal static string QvxIni { get; set; }        
        private static string QvxUserIni { get; set; }

        #endregion

        #region Homedir infos

        internal static string AboutInfo => SJ0.Q903(131904) + HomeDir;

        #endregion

        /// <summary>
        /// Closes or detaches any resource
        /// </summary>
        internal static void UnInitQv()
        {
            // Steps run in a fixed order: live tracking, devices and location are stopped, readers
            // are closed, then map and explorer settings are saved before settings are written. An
            // exception at any step skips everything after it and is only logged, so for example a
            // failing DeviceManager.Close leaves the settings unsaved.
            try
            {
                tFO.f5R(tFO.ebf.AppExit, "", 0, "");

                LiveManager.Stop();

                DeviceManager.Close();

                MyLocationManager.Stop();

                Vmi.CloseAll();
                EcwMapReader.ShutdownEcw();

                #region Speichern der Settings & Ini

                MapsManager.SaveSettings();
                MapsManager.Close();

                XplorerManager.SaveSettings();
                XplorerManager.Close();

                // Skipped after QuitWithError, so settings that may be inconsistent are not
                // written over the files.
                if (!_dontWriteIni)
                    SaveSettings(true);

                #endregion
            }
            catch (Exception e)
            {
                Diagnose.AddEvent(SJ0.Q903(131944), EventType.Exception, HelperX.CreateExeptionMessage(e, true, null), false);
            }
        }

        #endregion
       
        #region Save settings

        /// <summary>
        /// Copies current state held elsewhere (local DEMs, user styles, list columns, default
        /// tables) into Settings before serializing, so both files reflect it. a_closing is passed
        /// through to both Save calls.
        /// </summary>
        internal static void SaveSettings(bool a_closing = false)
        {
            Settings.Maps.LocalDems = DemTools.LocalDems;
            Settings.Maps.UserStyles = DefaultStyles.UserStyles;
            Settings.XPlorer.ListDatatypeColumns = ListColumns.UserColumns;
            Settings.XPlorer.DefaultTablesUid = DefaultTables.DefaultTablesUid;

            // WriteAllText replaces the whole file; the .ini backups made at startup are not
            // touched here.
            File.WriteAllText(QvxIni, Settings.Save(a_closing));
            File.WriteAllText(QvxUserIni, SettingsUser.Save(a_closing));
        }

        #endregion
        
        #region OnClosing

        /// <summary>
        /// Set by Shutdown and QuitWithError; InitQv reads ShutDownNoQuestions after the license
        /// check to decide whether to abort startup.
        /// </summary>
        internal static bool ShutDownInProgress { get; set; }
        internal static bool ShutDownNoQuestions { get; set; }
        private static bool _dontWriteIni;
        /// <summary>
        /// Holding the timer in a static field keeps it referenced until its single callback has
        /// run.
        /// </summary>
        private static Timer _closeTimer;

        internal static void CloseMainWindow(bool a_force)
        {
            MainWindow.Close();
        }

        /// <summary>
        /// Sets the flags first so that a later UnInitQv writes no settings and no questions are
        /// asked, then formats the reason into the quit text.
        /// </summary>
        internal static void QuitWithError(string reason)
        {
            _dontWriteIni = true;
            ShutDownNoQuestions = true;

            reason = String.Format(AppResources.TextAppMustQuit, reason);

            //Sicherheitsquit
            _closeTimer = new Timer(CloseTimerElapsed, reason, 0, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread because of the timer, hence Invoke to show the dialog and
        /// quit on the UI thread.
        /// </summary>
        private static void CloseTimerElapsed(object state)
        {
            Application.Instance.Invoke(() =>
            {
                MessageBox.Show(state as String, MessageBoxType.Error);
                Shutdown(true);
            });
        }

        /// <summary>
        /// Records the flag before Quit is invoked so that closing code sees it.
        /// </summary>
        internal static void Shutdown(bool dontAskQuestions)
        {
            ShutDownNoQuestions = dontAskQuestions;
            Application.Instance.Invoke(Application.Instance.Quit);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Logs the source and the file list, then opens the files only when their content matches
        /// tracks, routes or waypoints; that needs a main window, a new map is added and the files
        /// are dropped onto the now active map. Any exception is logged with the same info text and
        /// swallowed.
        /// </summary>
        private async Task OpenFiles(String[] a_files, String a_source)
        {
            String info = "";
            try
            {
                info = SJ0.Q903(180136) + Environment.NewLine + a_source + Environment.NewLine + String.Join(SJ0.Q903(1692), a_files);

                Diagnose?.AddEvent(SJ0.Q903(180196), EventType.Info, info, false);

                if (Filetypes.MatchContent(a_files, new List<EnumsConsts.eDatatypes> { EnumsConsts.eDatatypes.Track, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Waypoint }))
                {
                    if (MainWindow == null)
                        return;

                    await MapsManager.AddNew();
                    await MapsManager.Active.DropFiles(a_files, null);
                }
            }
            catch (Exception)
            {
                Diagnose?.AddEvent(SJ0.Q903(180196), EventType.Exception, info, false);
            }
        }

        /// <summary>
        /// Returns false when the home folder cannot be created, when the launcher path lookup
        /// fails, or when the license check leaves ShutDownNoQuestions set; true after every
        /// manager is built. The order follows dependencies: HomeDir, then the ini paths, Diagnose
        /// and FileOperations, then settings, then the managers that read them.
        /// </summary>
        private static async Task<bool> InitQv()
        {
            SplashScreen.Status(SJ0.Q903(179836));
            FileSystem.EnsureSingleApplicationInstance();

            #region HomeDir

            String ts = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            PlatformDependant.OS_Platform = PlatformDependant.OS.Windows;
            PlatformDependant.AppNameShort = SJ0.Q903(179856);
            // Default home folder is the OEM root folder under the common documents folder.
            String homeDir = Path.Combine(ts, OemConfig.RootFolder);

            if (!Helper.CreateFolder(homeDir, ""))
            {
                QuitWithError(SJ0.Q903(179874) + homeDir);
                return false;
            }

            if (!Helper.TryGetQlikLauncherPath(homeDir, out String redirectedDir))
                return false;

            // A non-empty redirect from the launcher lookup replaces the default home folder.
            HomeDir = String.IsNullOrEmpty(redirectedDir) ? homeDir : redirectedDir;
            PlatformDependant.AppDataRootFolder = HomeDir;

            #endregion

            QvxIni = Path.Combine(HomeDir, SJ0.Q903(179930));
            QvxUserIni = Path.Combine(HomeDir, SJ0.Q903(179948));

            Diagnose = new Diagnose();

            FileOperations = new LocalFileOperations(HomeDir);

            AccountManager = new HFA(HomeDir);

            #region INI einlesen

            // A backup copy of the existing ini is made before it is parsed. When no file exists,
            // defaults are used, and InitAfterLoad runs in both cases.
            if (File.Exists(QvxIni))
            {
                FileOperations.CopyFile(QvxIni, QvxIni + SJ0.Q903(179974), false, true);
                Settings = BelviVo.Settings.Settings.Load(File.ReadAllText(QvxIni));
            }
            else
            {
                Settings = new BelviVo.Settings.Settings();
            }

            Settings.InitAfterLoad();

            #region user individuelle ini einlesen

            if (File.Exists(QvxUserIni))
            {
                FileOperations.CopyFile(QvxUserIni, QvxUserIni + SJ0.Q903(179974), false, true);
                SettingsUser = SettingsUser.Load(File.ReadAllText(QvxUserIni));
            }
            else
            {
                SettingsUser = SettingsUser.Default;
            }

            #endregion

            #endregion

            SimpleAuth.Resolver.Register(typeof(SimpleAuth.IAuthStorage), typeof(SecureAuthStorage));

            #region Units / Areas

            // Unit systems are initialized from settings before any manager is created.
            LanraVia.Geo.Coordinatesystems.Init(Settings.Units.CoordinateUnits);
            LanraVia.Geo.Units.Init(Settings.Units.GeneralUnits);
            LanraVia.Geo.Units.Init(Settings.Units.AreaUnits);

            #endregion

            MapsManager = new MapsManager();

            XplorerManager = new XplorerManager();

            NetDropManager = new DropManager(new NetDropWorkerQvx(Settings.General.NetDropSettings), Diagnose);

            SplashScreen.Status(SJ0.Q903(138800));
            LicenseCheck.Check();

            // Stops startup when anything during the license check set ShutDownNoQuestions.
            if (ShutDownNoQuestions)
                return false;

            SplashScreen.Status(SJ0.Q903(12568));

            #region Dirs

            // Created again because HomeDir may be the redirected folder rather than the one
            // created earlier.
            Helper.CreateFolder(HomeDir, "");

            MapsRoot = Path.Combine(HomeDir, SJ0.Q903(179986));
            Helper.CreateFolder(MapsRoot, "");

            MapCacheRoot = Path.Combine(HomeDir, SJ0.Q903(146458));
            Helper.CreateFolder(MapCacheRoot, "");

            DbRoot = Path.Combine(HomeDir, SJ0.Q903(175094));
            Helper.CreateFolder(DbRoot, "");

            // Needs DbRoot and MapCacheRoot, so it comes after their folders are created.
            DatabaseFactory = new LocalDbOperations(HomeDir, DbRoot, MapCacheRoot, FileOperations, Diagnose);

            ExportRoot = Path.Combine(HomeDir, SJ0.Q903(152484));
            Helper.CreateFolder(ExportRoot, "");

            ImportRoot = Path.Combine(HomeDir, SJ0.Q903(179998));
            Helper.CreateFolder(ImportRoot, "");

            PackageRoot = Path.Combine(HomeDir, SJ0.Q903(180014));
            Helper.CreateFolder(PackageRoot, "");

            RoutingRoot = Path.Combine(HomeDir, SJ0.Q903(180034));
            Helper.CreateFolder(RoutingRoot, "");

            RenderthemeRoot = Path.Combine(HomeDir, SJ0.Q903(180052));
            Helper.CreateFolder(RenderthemeRoot, "");

            SymbolsDir = Path.Combine(HomeDir, SJ0.Q903(180080));
            Helper.CreateFolder(SymbolsDir, "");

            TempDir = Path.Combine(HomeDir, SJ0.Q903(180098));
            Helper.CreateFolder(TempDir, "");

            DownloadsDir = FileSystem.GetDownloadFolder();

            #endregion

            // Routing databases use RoutingRoot and PackageRoot, so they are set up after those
            // folders exist.
            RouterDbFactory.Init(RoutingRoot, PackageRoot, 9, FileOperations);
            PlatformDependant.CreateQmrNavi = HelperItinero.CreateItineroNavi;

            // The place searches (the search worker's world source, the quick search) run on the
            // Windows map service.
            var placePortal = WindowsPortal.GetInstance();
            LanraVia.Portal.MultiSearch.Portals[LanraVia.Portal.eSearchWhere.World] = placePortal;
            LanraVia.Portal.MultiSearch.Portals[LanraVia.Portal.eSearchWhere.Advdb] = placePortal;

            SplashScreen.Status(SJ0.Q903(179836));

            // Bitmap loading, scaling, combining and rendering are supplied as Eto helper
            // delegates; custom render themes are looked up by name, and symbols are read from
            // SymbolsDir.
            StyleFactory = new MarkStyleFactory<Bitmap>(EtoHelper.LoadBitmap, EtoHelper.ScaleBitmap, EtoHelper.CombineBitmaps, EtoHelper.RenderStyle, o => RenderThemeFactory.GetCustomRenderTheme((string)o), FileOperations, SymbolsDir);
            RenderThemeFactory.set_values(Settings.Maps.DefaultRenderThemeName, RenderthemeRoot);
            DefaultStyles.InitDefaultStyles(Settings.Maps.UserStyles);

            #region Setting Managers

            CommandManager = new CommandManager();

            // Needs DatabaseFactory and CommandManager already built; each callback forwards to
            // UpdateAfterNew with false.
            DefaultTables.Init(Settings.XPlorer.DefaultTablesUid, DatabaseFactory, async s => await CommandManager.UpdateAfterNew(s, false));

            UndoManager = new UndoManager(5);

            DeviceManager = new DeviceManager();

            MyLocationManager = new MyLocationManager();

            LiveManager = new LiveManager();

            // The root connection is an internal folder connection pointing at DbRoot; both static
            // connections are set before the ConnectionManager instance is created.
            ConnectionManager.RootConnection = new Connection { Connectiontype = ConnectionType.Folder, Name = Consts.cSpecialQvdFolderName, Source = DbRoot, Internal = true };
            ConnectionManager.DeviceListConnection = new Connection { Name = AppResources.TextDevice, Internal = true };
            ConnectionManager = new ConnectionManager();

            #endregion

            // Network setup is the last step, run after all managers exist, using the current
            // network availability.
            HelperWeb.InitNetStuff(Network.Available);

            return true;
        }

        #endregion
    }
}
