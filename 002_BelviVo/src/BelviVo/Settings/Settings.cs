/*
 * Holds every settings group of the application in one serialisable object. The constructor fills
 * each group with fresh defaults, Save turns the whole object into a JSON string, and Load turns
 * such a string back into an object. After loading, InitAfterLoad must be called to apply the
 * stored culture, clear shared live settings, add newer dashboard panels to older saved layouts
 * and publish the local elevation models. Clone makes its copy by saving and then loading the
 * object.
 */
namespace BelviVo.Settings;

using LanraVia;
using LanraVia.Export;
using BelviVo.UI;
using BelviVo.QmvrCompiler;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Export;
using System;
using System.Globalization;
using System.Threading;
using QvLoc.Resources;
using LanraVia.Dems;
using LanraVia.Localization;

[Serializable]
public partial class Settings
{
	private readonly string version;

	private MainWindowLayout mainWindowLayout;

	private DialogSettings dialogs;

	private GeneralSettings general;

	private UnitsSettings units;

	private XPlorerSettings xplorer;

	private MapSettings maps;

	private SearchSettings search;

	private NaviSettings navi;

	private LiveSettings live;

	private CloudSettings cloud;

	private GpsSettings gps;

	private MarksExportParameter marksExportParameter;

	private MapExportParameter mapExportParameter;

	private MapExportParameter mapExportParameterExport;

	private PhotoSettings photoSettings;
	
	private CompilerSettings compilerSettings;

	private ToolbarSettings toolbars;

	private int settingsControlTab;

	public string Version => version;

	public MainWindowLayout MainWindowLayout
	{
		get
		{
			return mainWindowLayout;
		}
		set
		{
			mainWindowLayout = value;
		}
	}

	public DialogSettings Dialogs
	{
		get
		{
			return dialogs;
		}
		set
		{
			dialogs = value;
		}
	}

	public GeneralSettings General
	{
		get
		{
			return general;
		}
		set
		{
			general = value;
		}
	}

	public UnitsSettings Units
	{
		get
		{
			return units;
		}
		set
		{
			units = value;
		}
	}

	public XPlorerSettings XPlorer
	{
		get
		{
			return xplorer;
		}
		set
		{
			xplorer = value;
		}
	}

	public MapSettings Maps
	{
		get
		{
			return maps;
		}
		set
		{
			maps = value;
		}
	}

	public SearchSettings Search
	{
		get
		{
			return search;
		}
		set
		{
			search = value;
		}
	}

	public NaviSettings Navi
	{
		get
		{
			return navi;
		}
		set
		{
			navi = value;
		}
	}

	public LiveSettings Live
	{
		get
		{
			return live;
		}
		set
		{
			live = value;
		}
	}

	public CloudSettings Cloud
	{
		get
		{
			return cloud;
		}
		set
		{
			cloud = value;
		}
	}

	public GpsSettings Gps
	{
		get
		{
			return gps;
		}
		set
		{
			gps = value;
		}
	}

	public MarksExportParameter MarksExportParameter
	{
		get
		{
			return marksExportParameter;
		}
		set
		{
			marksExportParameter = value;
		}
	}

	public MapExportParameter MapExportParameter
	{
		get
		{
			return mapExportParameter;
		}
		set
		{
			mapExportParameter = value;
		}
	}

	public MapExportParameter MapExportParameterExport
	{
		get
		{
			return mapExportParameterExport;
		}
		set
		{
			mapExportParameterExport = value;
		}
	}

	public PhotoSettings PhotoSettings
	{
		get
		{
			return photoSettings;
		}
		set
		{
			photoSettings = value;
		}
	}

	public CompilerSettings CompilerSettings
	{
		get
		{
			return compilerSettings;
		}
		set
		{
			compilerSettings = value;
		}
	}

	public ToolbarSettings Toolbars
	{
		get
		{
			return toolbars;
		}
		set
		{
			toolbars = value;
		}
	}

	public int SettingsControlTab
	{
		get
		{
			return settingsControlTab;
		}
		set
		{
			settingsControlTab = value;
		}
	}

	public void InitAfterLoad()
	{
		// The stored culture may be empty or unsupported; SetCulture resolves it and can write
		// "en" back into General.Culture.
		SetCulture((string)General.Culture);

		this.Live.ClearSharedSettings();

		// The two checks run in sequence, so a saved dashboard with 3 panels gains the toolbar and
		// becomes 4, then also gains the hidden trip panel and ends with 5; a 4-panel dashboard
		// gains only the trip panel.
		if (Maps.NaviDashbord is { } mapWindowDashboard && mapWindowDashboard.Panels.Count == 3)
		{
			mapWindowDashboard.Panels.Add(new NaviToolbar());
		}

		if (Maps.NaviDashbord is { } mapWindowDashboard2 && mapWindowDashboard2.Panels.Count == 4)
		{
			mapWindowDashboard2.Panels.Add(new GpsTripPanel
			{
				Hidden = true
			});
		}

		// Copies the loaded local elevation models into the static DemTools setting, which every
		// user of DemTools shares.
		LanraVia.Dems.DemTools.LocalDems = Maps.LocalDems;
	}

	internal string Save(bool appquit = false)
	{
		return HelperX.SerialiseJsonStringFull(this);
	}

	/// <summary>
	/// Sets the UI culture for the current thread, for new threads and for both resource classes
	/// from one resolved culture name.
	/// </summary>
	internal void SetCulture(string culturename)
	{
		LocalizedStrings.AllCulturesAdmin = false;
		// The fallback runs in order: first the stored name, then the current thread's UI culture,
		// then "en".
		if (string.IsNullOrEmpty(culturename))
		{
			culturename = Thread.CurrentThread.CurrentUICulture.Name;
		}
		if (string.IsNullOrEmpty(culturename))
		{
			culturename = "en";
		}
		bool flag = false;
		// The first supported entry that is a case-insensitive prefix wins; if the list holds
		// "de", a name like "de-AT" is cut down to "de".
		foreach (string allSupportedCulture in LocalizedStrings.AllSupportedCultures)
		{
			if (culturename.StartsWithCaseInvariant(allSupportedCulture))
			{
				culturename = allSupportedCulture;
				flag = true;
				break;
			}
		}
		// Only an unmatched name is written back to General.Culture, so a later load starts from
		// "en".
		if (!flag)
		{
			culturename = "en";
			General.Culture = culturename;
		}
		CultureInfo cultureInfo = new CultureInfo(culturename);
		Thread.CurrentThread.CurrentUICulture = cultureInfo;
		CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
		QvLoc.Resources.Resources7.Culture = cultureInfo;
		AppResources.Culture = cultureInfo;
	}

	public Settings Clone()
	{
		// The copy shares no references with this object because it is rebuilt from the JSON text.
		return (Settings)Load(Save());
	}

	/// <summary>
	/// Returns default settings, not null, when the text fails to parse or parses to null.
	/// </summary>
	internal static Settings Load(string inifilecontent)
	{
		try
		{
			Settings settings = HelperX.DeserialiseJsonString<Settings>(inifilecontent, false);
			if (settings != null)
			{
				return settings;
			}
		}
		catch (Exception)
		{
		}
		return new Settings();
	}

	/// <summary>
	/// Every group starts non-null, so code that reads the properties of a new object needs no null
	/// checks.
	/// </summary>
	public Settings()
	{
		version = "1.0.29.0";
		mainWindowLayout = new MainWindowLayout();
		dialogs = new DialogSettings();
		general = new GeneralSettings();
		units = new UnitsSettings();
		xplorer = new XPlorerSettings();
		maps = new MapSettings();
		search = new SearchSettings();
		navi = new NaviSettings();
		live = new LiveSettings();
		cloud = new CloudSettings();
		gps = new GpsSettings();
		marksExportParameter = new MarksExportParameter();
		// The two export parameter sets differ only in their starting format: Printer here,
		// Raster_Qmz for the export one.
		mapExportParameter = new MapExportParameter
		{
			Format = MapExportFormat.Printer
		};
		mapExportParameterExport = new MapExportParameter
		{
			Format = MapExportFormat.Raster_Qmz
		};
		photoSettings = new PhotoSettings();
		compilerSettings = new CompilerSettings();
		toolbars = new ToolbarSettings();
	}
}
