/*
 * Holds the GPS settings as plain fields behind properties and builds the Eto.Forms panels that
 * edit them. Each panel method creates setting controls and passes them this object plus a
 * property name, so user edits land in these properties. Change callbacks then either enable or
 * disable dependent controls or ask QvxApp.DeviceManager to refresh. GetUsbConnection also
 * subscribes to the device manager's list-changing event and shows the resulting status in two
 * progress controls. SetNewWpName names a waypoint through DbHelper and keeps the counter it
 * returns.
 */
using System;
using ZensaLix.Usb;
using BelviVo.UI;
using LanraVia.Navi;
using BelviVo.Settings.Controls;
using System.Collections.Generic;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.Gps;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using QvLoc.Resources;
using Eto.Drawing;
using LanraVia;
using BelviVo.Gps;

namespace BelviVo.Settings
{
    public partial class GpsSettings
    {
	    private bool installDeviceWatcher = true;

	    public bool InstallDeviceWatcher
	    {
		    get
		    {
			    return installDeviceWatcher;
		    }
		    set
		    {
			    installDeviceWatcher = value;
		    }
	    }

	    private string currentGpsOnlineDeviceName = string.Empty;

	    public string CurrentGpsOnlineDeviceName
	    {
		    get
		    {
			    return currentGpsOnlineDeviceName;
		    }
		    set
		    {
			    currentGpsOnlineDeviceName = value;
		    }
	    }

	    private bool gpsActiveAlways;

	    public bool GpsActiveAlways
	    {
		    get
		    {
			    return gpsActiveAlways;
		    }
		    set
		    {
			    gpsActiveAlways = value;
		    }
	    }

	    private bool alwaysActivateTouchscreenmode = true;

	    public bool AlwaysActivateTouchscreenmode
	    {
		    get
		    {
			    return alwaysActivateTouchscreenmode;
		    }
		    set
		    {
			    alwaysActivateTouchscreenmode = value;
		    }
	    }

	    private bool autoCenterLocation = true;

	    public bool AutoCenterLocation
	    {
		    get
		    {
			    return autoCenterLocation;
		    }
		    set
		    {
			    autoCenterLocation = value;
		    }
	    }

	    private MapOrientation mapOrientation;

	    public MapOrientation MapOrientation
	    {
		    get
		    {
			    return mapOrientation;
		    }
		    set
		    {
			    mapOrientation = value;
		    }
	    }

	    private MapCenter mapCenter;

	    public MapCenter MapCenter
	    {
		    get
		    {
			    return mapCenter;
		    }
		    set
		    {
			    mapCenter = value;
		    }
	    }

	    private bool logNmea = false;

	    public bool LogNmea
	    {
		    get
		    {
			    return logNmea;
		    }
		    set
		    {
			    logNmea = value;
		    }
	    }

	    private bool shareMyLocation = false;

	    public bool ShareMyLocation
	    {
		    get
		    {
			    return shareMyLocation;
		    }
		    set
		    {
			    shareMyLocation = value;
		    }
	    }

	    private string shareMyID = "Anonymous";

	    public string ShareMyID
	    {
		    get
		    {
			    return shareMyID;
		    }
		    set
		    {
			    shareMyID = value;
		    }
	    }

	    private bool tracklogShowInMap = true;

	    public bool TracklogShowInMap
	    {
		    get
		    {
			    return tracklogShowInMap;
		    }
		    set
		    {
			    tracklogShowInMap = value;
		    }
	    }

	    private bool tracklogSaveInDb = true;

	    public bool TracklogSaveInDb
	    {
		    get
		    {
			    return tracklogSaveInDb;
		    }
		    set
		    {
			    tracklogSaveInDb = value;
		    }
	    }

	    /// <summary>
	    /// The default of 50 is the middle entry of the resolution picker in GetOutputGroup, whose
	    /// values 75, 50 and 0 are labelled low, medium and full.
	    /// </summary>
	    private int tracklogResolution = 50;

	    public int TracklogResolution
	    {
		    get
		    {
			    return tracklogResolution;
		    }
		    set
		    {
			    tracklogResolution = value;
		    }
	    }

	    private string tracklogPrefix = "";

	    public string TracklogPrefix
	    {
		    get
		    {
			    return tracklogPrefix;
		    }
		    set
		    {
			    tracklogPrefix = value;
		    }
	    }

	    private bool newTracklogEachDay = true;

	    public bool NewTracklogEachDay
	    {
		    get
		    {
			    return newTracklogEachDay;
		    }
		    set
		    {
			    newTracklogEachDay = value;
		    }
	    }

	    /// <summary>
	    /// Picker values 0, 1 and 2 are labelled date, number and address in GetPOIGroup. Only 1
	    /// enables the next-number and format controls there.
	    /// </summary>
	    private int mobNameMode = 0;

	    public int MobNameMode
	    {
		    get
		    {
			    return mobNameMode;
		    }
		    set
		    {
			    mobNameMode = value;
		    }
	    }

	    /// <summary>
	    /// SetNewWpName replaces this with whatever DbHelper returns, so the counter moves forward
	    /// only when a waypoint is named through that method.
	    /// </summary>
	    private int mobNameNextNumber = 1;

	    public int MobNameNextNumber
	    {
		    get
		    {
			    return mobNameNextNumber;
		    }
		    set
		    {
			    mobNameNextNumber = value;
		    }
	    }

	    /// <summary>
	    /// Passed unchanged to DbHelper.SetNewWpName together with the mode, counter and ShareMyID.
	    /// </summary>
	    private string mobNameFormat = "$s";

	    public string MobNameFormat
	    {
		    get
		    {
			    return mobNameFormat;
		    }
		    set
		    {
			    mobNameFormat = value;
		    }
	    }

	    /// <summary>
	    /// Kept as one space-separated string, not as two numeric fields.
	    /// </summary>
	    private string locationSimulatorStart = "52.516266 13.378192";

	    public string LocationSimulatorStart
	    {
		    get
		    {
			    return locationSimulatorStart;
		    }
		    set
		    {
			    locationSimulatorStart = value;
		    }
	    }

	    private double lastLocLat;

	    public double LastLocLat
	    {
		    get
		    {
			    return lastLocLat;
		    }
		    set
		    {
			    lastLocLat = value;
		    }
	    }

	    private double lastLocLon;

	    public double LastLocLon
	    {
		    get
		    {
			    return lastLocLon;
		    }
		    set
		    {
			    lastLocLon = value;
		    }
	    }

	    DateTime lastLocDate;

	    public DateTime LastLocDate
	    {
		    get
		    {
			    return lastLocDate;
		    }
		    set
		    {
			    lastLocDate = value;
		    }
	    }

	    private bool ignoreWindowsLocationService = false;

	    public bool IgnoreWindowsLocationService
	    {
		    get
		    {
			    return ignoreWindowsLocationService;
		    }
		    set
		    {
			    ignoreWindowsLocationService = value;
		    }
	    }

	    private bool autoScanPorts = true;

	    public bool AutoScanPorts
	    {
		    get
		    {
			    return autoScanPorts;
		    }
		    set
		    {
			    autoScanPorts = value;
		    }
	    }

	    /// <summary>
	    /// The default is the first entry of the speed picker list in GetUsbConnection.
	    /// </summary>
	    private int manualComBaud = 4800;

	    public int ManualComBaud
	    {
		    get
		    {
			    return manualComBaud;
		    }
		    set
		    {
			    manualComBaud = value;
		    }
	    }

	    private string manualComPort = "COM1";

	    public string ManualComPort
	    {
		    get
		    {
			    return manualComPort;
		    }
		    set
		    {
			    manualComPort = value;
		    }
	    }

	    /// <summary>
	    /// Joins port and speed, so the defaults give "COM1@4800". The device-list handler looks
	    /// for a provider whose name contains this exact text, which means a port or speed change
	    /// alters the match.
	    /// </summary>
	    public string ManualName
	    {
		    get
		    {
			    return ManualComPort + "@" + ManualComBaud.ToString();
		    }
	    }

	    /// <summary>
	    /// Hands mode, counter, format and ID to DbHelper and waits for the new counter. Awaiting
	    /// before the assignment keeps MobNameNextNumber unchanged if the call throws.
	    /// </summary>
	    public async Task SetNewWpName(Waypoint wp)
	    {
		    int n = await DbHelper.SetNewWpName(wp, MobNameMode, MobNameNextNumber, MobNameFormat, ShareMyID);
		    MobNameNextNumber = n;
	    }

	    public StackLayout GetUsbConnection()
	    {
		    // The auto-scan row and the bottom of the panel each get their own control, and the
		    // report delegate below updates both with the same text and status.
		    var progress = new ReportProgressControl(false, false, false);
		    var progressBottom = new ReportProgressControl(false, false, false);
		    // The status goes to both places it is shown.
		    Action<string, eReportStatus> report = (text, status) =>
		    {
			    progress.ReportProgress(text, status);
			    progressBottom.ReportProgress(text, status);
		    };

		    // The status comes from QvxApp.Settings.Gps, not from this instance. While the list is
		    // busy it shows "updating". After that it clears the status if auto-scan is on or a
		    // matching provider exists. Otherwise it reports the manual port as not found, with
		    // Info status rather than an error.
		    QvxApp.DeviceManager.OnDeviceListChanging += (bool busy, string name) =>
		    {
			    if (busy)
			    {
				    report(AppResources.TextUpdating, eReportStatus.Busy);
				    return;
			    }
			    if (QvxApp.Settings.Gps.AutoScanPorts)
			    {
				    report("", eReportStatus.Ok);
				    return;
			    }
			    // With manual settings COM3 at 9600, com is "COM3@9600". A provider is then found
			    // only if its name contains that substring.
			    var com = QvxApp.Settings.Gps.ManualName;
			    if (QvxApp.DeviceManager.Providers.FirstOrDefault(p => p.Name.Contains(com)) != null)
			    {
				    report("", eReportStatus.Ok);
				    return;
			    }
			    report("[" + com + "]" + AppResources.TextNotFound, eReportStatus.Info);
		    };

		    // Each change of port triggers a device refresh, so the busy/found status above
		    // updates after the new choice.
		    var comportpicker = new PickerSettingControl<string>("COM port manual", this, nameof(ManualComPort), SettingsGps.getUsbComPortsList(), null, 20, 40, 70);
		    comportpicker.ValueChangedAction = async (s, v) =>
		    {
			    await QvxApp.DeviceManager.Refresh();
		    };
		    // The manual pickers start enabled only when auto-scan is off. The auto-scan callback
		    // below keeps them in step afterwards.
		    comportpicker.Enabled = !AutoScanPorts;

		    PickerSettingControl<int> combaudpicker = null;
		    combaudpicker = new PickerSettingControl<int>("COM port speed", this, nameof(ManualComBaud), new List<int>() { 4800, 9600, 19200, 38400 }, null, 20, 40, 70)
		    {
			    ValueChangedAction = async (s, v) =>
			    {
				    await QvxApp.DeviceManager.Refresh();
			    }
		    };

		    combaudpicker.Enabled = !AutoScanPorts;

		    var boolAutoPortScan = new BoolSettingControl(AppResources.SettingsGpsAutoPortScan, this, nameof(AutoScanPorts), 0);
		    // Toggling auto-scan first flips both manual pickers and then refreshes devices. The
		    // device list is therefore rebuilt under the new mode and the not-found check runs
		    // again.
		    boolAutoPortScan.ValueChangedAction = async (s, v) =>
		    {
			    comportpicker.Enabled = combaudpicker.Enabled = !AutoScanPorts;
			    await QvxApp.DeviceManager.Refresh();
		    };

		    // The status is shown twice, next to the auto-scan switch and at the
		    // bottom, each by its own progress control.
		    return StandardLayouts.VerticalMargin(
			    new BoolSettingControl(AppResources.SettingsGpsIgnoreSensor, this, nameof(IgnoreWindowsLocationService), 0),
			    StandardLayouts.CenterVertical(
				    boolAutoPortScan,
				    progress
				    ),
			    comportpicker,
			    combaudpicker,

			    new BoolSettingControl(AppResources.SettingsGpsLogNmea, this, nameof(LogNmea), 0),
			    progressBottom
			    );
	    }

	    public StackLayout GetOutputGroup()
	    {
		    // This control is created disabled, so ShareMyLocation keeps its stored value and
		    // cannot be switched from this panel.
		    var sharemylocation = new BoolSettingControl(Resources7.r0755, this, nameof(ShareMyLocation), 0);
		    sharemylocation.Enabled = false;

		    var touchscreenmode = new BoolSettingControl(Resources7.r0756, this, nameof(AlwaysActivateTouchscreenmode), 0);

		    var tracklogshowinmapparameter = new BoolSettingControl(AppResources.TextShowInMap, this, nameof(TracklogShowInMap), 0);
		    // Tells the location manager which setting changed, by property name, so the track
		    // display can react right away.
		    tracklogshowinmapparameter.ValueChangedAction = (s, v) =>
		    {
			    QvxApp.MyLocationManager.OnGpsSettingChanged(nameof(TracklogShowInMap));
		    };

		    // The value 0 stands for full resolution, and a larger number is labelled a lower
		    // resolution. The labels are matched to the values by position.
		    var tracklogresolution = new PickerSettingControl<int>(AppResources.TracklogResolution, this, nameof(TracklogResolution),
			    new List<int>() { 75, 50, 0 },
			    new List<string>() { AppResources.TracklogResolutionLow, AppResources.TracklogResolutionMed, AppResources.TracklogResolutionFull });

		    // Switching database saving off disables the show-in-map and resolution controls, and
		    // switching it on enables them again. The new value arrives as an object and is cast
		    // to bool. This applies only on change, because the initial enabled state is not set
		    // from TracklogSaveInDb here.
		    var saveInDb = new BoolSettingControl(AppResources.SaveTracklog, this, nameof(TracklogSaveInDb), 0)
		    {
			    ValueChangedAction = (s, v) =>
			    {
				    bool b;
				    tracklogshowinmapparameter.Enabled = tracklogresolution.Enabled = b = (bool)v;
			    }
		    };

		    var box = new GroupBox();
		    box.Text = "Trackloging";
		    box.Padding = new Padding(6);
		    // The three tracklog controls sit together inside the group box, below the sharing and
		    // touchscreen switches.
		    box.Content = StandardLayouts.VerticalMargin(saveInDb, tracklogshowinmapparameter, tracklogresolution);

		    return StandardLayouts.VerticalMargin(sharemylocation, touchscreenmode, box);
	    }

	    public StackLayout GetMapGroup()
	    {
		    // The same label and text widths are used for both enum pickers so their columns line
		    // up.
		    const int labelwidth = 120;
		    const int textwidth = 150;

		    // The orientation and center pickers list every value of their enum, in declaration
		    // order, without a separate label list.
		    return StandardLayouts.VerticalMargin(
			    new BoolSettingControl(AppResources.SettingsAutoCenter, this, nameof(AutoCenterLocation), 0),
			    new PickerSettingControl<MapOrientation>(AppResources.TextOrientation, this, nameof(MapOrientation), ((MapOrientation[])Enum.GetValues(typeof(MapOrientation))).ToList(), null, 0, labelwidth, textwidth),
			    new PickerSettingControl<MapCenter>(AppResources.TextCenter, this, nameof(MapCenter), ((MapCenter[])Enum.GetValues(typeof(MapCenter))).ToList(), null, 0, labelwidth, textwidth));
	    }

	    public StackLayout GetPOIGroup()
	    {
		    const int labelwidth = 100;
		    const int pickerwidth = 120;
		    const int textwidth = 60;

		    // The counter and the format are both edited here, and both are enabled or disabled
		    // together by the mode picker's callback.
		    var nextnr = new NumericSettingControl<int>(AppResources.ParamNext, this, nameof(MobNameNextNumber), 0, labelwidth, textwidth, false);
		    var format = new NumericSettingControl<string>("Format", this, nameof(MobNameFormat), 0, labelwidth, textwidth, false);

		    // The last argument runs when the mode changes. The next-number and format controls
		    // are enabled only for mode 1 (labelled number) and disabled for date (0) or address
		    // (2).
		    var mobnameparameter = new PickerSettingControl<int>(AppResources.ParameterDate, this, nameof(MobNameMode), new List<int>() { 0, 1, 2 },
			    new List<string>() { AppResources.ParameterDate, AppResources.ParamNumber, AppResources.Address }, 0, labelwidth, pickerwidth,
			    (s, v) =>
			    {
				    nextnr.Enabled = format.Enabled = ((int)v) == 1;
			    });

		    return StandardLayouts.VerticalMargin(mobnameparameter, nextnr, format);
	    }
    }
}
