/*
 * A search panel that stacks an optional toolbar, a parameter editor, a progress status line and a
 * result grid, and runs a search when the search button is clicked. The click takes the parameters
 * from the editor; SearchMarks builds a Worker from the current database, category, map and
 * location, awaits it, keeps its results, raises OnSearchFinished and fills the grid through
 * FillResultList. The static selection and the static database and table names are shared across
 * instances, and SetCurrentSelection refreshes only the panel held by InstanceCreate. Every
 * drag-drop member refuses or ignores drops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Geo;
using static LanraVia.HelperWeb;
using LanraVia.Localization;
using LanraVia.Portal;
using LanraVia.Search;
using BelviVo;
using BelviVo.Database;
using BelviVo.Gps;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;
using Wj;
namespace BelviVo.Search;

public class MultiSearchControl : TableLayout, LwV, IControl, IPresenterExtra, IDragDrop
{
	/// <summary>
	/// Created lazily by InstanceCreate; SetCurrentSelection refreshes only this instance, not
	/// panels built directly with the constructor.
	/// </summary>
	private static MultiSearchControl _instance;

	/// <summary>
	/// Static, so a selection set before any panel exists is still used when a constructor later
	/// calls SetDbAndCat with a null database.
	/// </summary>
	private static Selection _currentSelection;

	private int _uniqueId;

	internal ReportProgressControl _status;

	private ListPresenter _resultList;

	internal SearchParameterControl _options;

	/// <summary>
	/// Taken from the settings at construction; after each fill the grid selects the first row
	/// whose mark IsSame as this one.
	/// </summary>
	private IMarkEx _selectMarkex;

	private EventHandler<GridCellFormatEventArgs> _cellFormatHandler;

	internal SearchResults _results;

	/// <summary>
	/// Search scope set by SetDbAndCat; _currCatid stays 0 when no category is chosen.
	/// </summary>
	private ViewModel _currDb;

	private int _currCatid;

	/// <summary>
	/// Static and overwritten by whichever instance last ran SetDbAndCat past its early return, so
	/// all instances see the latest values.
	/// </summary>
	internal static string _currDbName;

	/// <summary>
	/// Either "&lt;db&gt;\Objects" for a selection without a category or "&lt;db&gt;\&lt;category
	/// name&gt;", and null when the database was passed in directly.
	/// </summary>
	internal static string _currTableName;

	private string _title;

	private int _order;

	private readonly UID _uid;

	/// <summary>
	/// The first read builds the panel with null settings, which falls back to the app's or OEM
	/// default parameters, with a find button and no database or presenter, so the panel answers
	/// its own presenter callbacks.
	/// </summary>
	public static MultiSearchControl InstanceCreate
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new MultiSearchControl(null, findButton: true, null, null, new WikiHelpButton(AppResources.SearchWithTextingTheWholeFile));
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PerformClickSearchMenu(bool makeItVisible)
	{
		// The panel is found in the right-hand container by its type name, and the main window's
		// search check button is kept in step with its visibility.
		QvxApp.MainWindow.SetContainer(MainWindowLayoutPosition.Right, typeof(MultiSearchControl).Name, makeItVisible);
		QvxApp.MainWindow.SearchCheckButton.CheckButton(makeItVisible);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCurrentSelection(object selection)
	{
		// A non-null argument of another type throws InvalidCastException; null is accepted and
		// clears the selection.
		_currentSelection = (Selection)selection;
		if (_instance != null)
		{
			_instance.SetDbAndCat(null);
		}
	}

	public int UniqueId
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _uniqueId;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private set
		{
			_uniqueId = value;
		}
	}

	public event SearchFinishedDelegate OnSearchFinished;

	/// <summary>
	/// The getter reads only the result list, but the setter enables or disables both the list and
	/// the parameter editor.
	/// </summary>
	public override bool Enabled
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _resultList.Enabled;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_resultList.Enabled = value;
			_options.UiControl.Enabled = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MultiSearchControl(SearchParameter settings, bool findButton, ViewModel currDb, IPresenterExtra currPresenter, Control extraPie = null, EventHandler<GridCellFormatEventArgs> cellFormatHandler = null)
	{
		_uniqueId = DbExtensions.NewNextID;
		// Null settings fall back to the stored app parameters when UseAppSettings is on,
		// otherwise to the OEM default.
		if (settings == null)
		{
			settings = (QvxApp.Settings.Search.UseAppSettings ? QvxApp.Settings.Search.Parameter : QvxApp.OemConfig.DefaultSearchParameter);
		}
		_selectMarkex = settings.SelectInResults;
		// Must be set before InitResultList, which hooks this handler onto the grid it creates.
		_cellFormatHandler = cellFormatHandler;
		_options = new SearchParameterControl(settings, extraPie);
		InitResultList(settings, currPresenter);
		// Runs after _options exists, because SetDbAndCat ends by updating the editor's tooltip.
		SetDbAndCat(currDb);
		if (findButton)
		{
			TableRow val = new TableRow();
			val.Cells.Add(new TableCell(InitOptionsPanel(), false));
			Rows.Add(val);
		}
		// Rows are editor, status line and grid, after the optional toolbar; only the grid row
		// scales with the height.
		TableRow val2 = new TableRow();
		val2.Cells.Add(new TableCell(_options.UiControl, false));
		Rows.Add(val2);
		TableRow val3 = new TableRow();
		val3.Cells.Add(new TableCell(InitStatusbar(), false));
		Rows.Add(val3);
		TableRow val4 = new TableRow
		{
			ScaleHeight = true
		};
		val4.Cells.Add(new TableCell(_resultList, false));
		Rows.Add(val4);
		// The handler is attached before AutoRun, so the simulated click really starts a search.
		_options._searchButton.Click += SearchButtonClick;
		if (settings.AutoRun)
		{
			_options._searchButton.PerformClick();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetDbAndCat(ViewModel db)
	{
		// A Qmv database returns before anything is reset, so the previous scope and tooltip stay
		// as they were.
		if (ViewModel.IsQmv(db))
		{
			return;
		}
		// Cleared first so that a null database with no selection gives a search without a
		// database scope.
		_currDb = null;
		_currCatid = 0;
		_currDbName = null;
		_currTableName = null;
		if (db != null)
		{
			_currDb = db;
			_currDbName = _currDb.Name;
		}
		else if (_currentSelection != null)
		{
			// Here the fields are already cleared, so a Qmv destination leaves the scope empty and
			// the tooltip is not updated.
			if (ViewModel.IsQmv((ViewModel)_currentSelection.DestViewmodel))
			{
				return;
			}
			_currDb = (ViewModel)_currentSelection.DestViewmodel;
			if (_currDb != null)
			{
				_currDbName = _currDb.Name;
				// Example: database "Trips" with category "Alps" gives "Trips\Alps" and that
				// category's id; without a category it stays "Trips\Objects" with id 0.
				_currTableName = _currDbName + "\\Objects";
				Categorie val = _currentSelection.DestCategorie;
				if (val != null)
				{
					_currCatid = val.Id;
					_currTableName = _currDbName + "\\" + val.Name;
				}
			}
		}
		_options.UpdateWhereToolTip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PerformSearchButtonClick()
	{
		_options._searchButton.PerformClick();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InitResultList(SearchParameter settings, IPresenterExtra presenterDelegate)
	{
		if (presenterDelegate == null)
		{
			// Without a delegate the panel itself receives the grid's double-click, selection and
			// context-menu callbacks.
			presenterDelegate = this;
		}
		// ResultList_FilterResults is handed to the grid as the callback that refills rows sorted
		// by a column.
		_resultList = new ListPresenter(SelectionCreator.Search, presenterDelegate, null, true, true, false, ResultList_FilterResults, null);
		_resultList.ShowHeader = true;
		if (_cellFormatHandler != null)
		{
			_resultList.CellFormatting += _cellFormatHandler;
		}
		// Columns are added in this fixed order when listed in ResultColumns; SearchMarks later
		// toggles Location, Distance and Info by these header texts, so they must match.
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.Name))
		{
			_resultList.Columns.Add(PresenterExtensions.ImageTextIconNameStatusColumn);
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.Info))
		{
			_resultList.Columns.Add(PresenterExtensions.MarkStatusColumn("", AppResources.Info, "", TextAlignment.Left, false, 0, true));
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.Location))
		{
			_resultList.Columns.Add(PresenterExtensions.MarkStatusColumn("tm_ort", AppResources.TextLocation, "tm_ort", TextAlignment.Left, false, 0, false));
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.DistanceToMap))
		{
			_resultList.Columns.Add(PresenterExtensions.MarkStatusColumn("tm_distance", AppResources.NaviDistance, "", TextAlignment.Left, false, 0, false));
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.Zoom))
		{
			_resultList.Columns.Add(PresenterExtensions.MarkStatusColumn("tm_zoomlevel", AppResources.MapScale1, "tm_zoom", TextAlignment.Right, false, 0, false));
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.DateDeleted))
		{
			_resultList.Columns.Add(PresenterExtensions.DateDeletedColumn);
		}
		if (settings.ResultColumns.Contains(SearchParameter.eResultColumns.Source))
		{
			_resultList.Columns.Add(PresenterExtensions.MarkStatusColumn("tm_Herkunft", AppResources.TextSource, "tm_Herkunft", TextAlignment.Left, false, 0, false));
		}
		_resultList.SetCursorOnDoubleClick = true;
		_resultList.FillColumn = settings.FillColumn;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Control InitStatusbar()
	{
		_status = new ReportProgressControl(false, true, false);
		Panel val = new Panel();
		val.Padding = new Padding(6, 0, 6, 3);
		val.Content = _status;
		return val;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Control InitOptionsPanel()
	{
		Button button = ToolbarExExtensions.CreateButton(AppResources.TextSearch, "MultiSearchControl_Options", "Auto", "MultiSearchControl_InitOptionsPanel_ToolbarExEvent_Click");
		// The context menu is rebuilt on every click of the toolbar button.
		button.Click += delegate
		{
			ContextMenuEx menu = new ContextMenuEx();
			ButtonMenuItem newSearchOption = new ButtonMenuItem
			{
				Text = AppResources.AppBarNewText
			};
			newSearchOption.Click += delegate
			{
				// New clears the grid, collapses the editor and blanks the status text, but leaves
				// _results as it was.
				_resultList.Clear();
				_options.CollapseExpander();
				_status.ReportProgress("");
			};
			menu.Items.Add(newSearchOption);
			menu.Items.Add(new SeparatorMenuItem());
			ButtonMenuItem showSearchOption = new ButtonMenuItem
			{
				Text = AppResources.CloseButton
			};
			showSearchOption.Click += delegate
			{
				PerformClickSearchMenu(makeItVisible: false);
			};
			menu.Items.Add(showSearchOption);
			menu.ShowItems(button);
		};
		return new GroupedButtonToolbar(0.85f, button);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private async Task<SearchParameter.eSearchResult> SearchMarks(SearchParameter settings)
	{
		// Under app settings the parameters just used are stored back, so the next panel opens
		// with them; the trash bin's search is not stored.
		if (QvxApp.Settings.Search.UseAppSettings && !settings.Filter.HasFlag(SearchParameter.eFilter.Deleted))
		{
			QvxApp.Settings.Search.Parameter = settings;
		}
		// Unhooked first so repeated searches never stack the handler; it is hooked again only
		// when there are results and the search text is empty.
		_options._searchterm.KeyUp -= ResultList_KeyUp;
		_resultList.Clear();
		List<ViewModel> stats = null;
		// Only a local-marks search gets a database list; otherwise the Worker receives null.
		if (settings.IsLocalMarks)
		{
			stats = await QvxApp.ConnectionManager.GetSearchDatabases(settings.Where, _currDb);
		}
		bool isInTour = false;
		// Only for one of the three tour kinds is the flag asked from the account manager;
		// otherwise it stays false.
		if (settings.What.HasFlag(SearchParameter.eWhat.MyTouren) || settings.What.HasFlag(SearchParameter.eWhat.TourenDownload) || settings.What.HasFlag(SearchParameter.eWhat.Touren))
		{
			isInTour = QvxApp.AccountManager.ybs(jjF.Q9X(settings.Where));
		}
		Worker w = new Worker(QvxApp.MapsManager.Active._mapControlQvm3, _status, stats, _currDb, _currCatid, _currDbName, _currTableName, QvxApp.MyLocationManager.Location, isInTour);
		// The portal user is filled only for tour downloads and is the empty string for every
		// other search.
		settings.PortalUser = ((!settings.What.HasFlag(SearchParameter.eWhat.TourenDownload)) ? string.Empty : QvxApp.OemConfig.GetTourenPortalUser);
		SearchParameter.eSearchResult found = await w.Run(settings, false);
		_results = w.Results;
		// Subscribers are told before the grid is filled, even when nothing was found.
		OnSearchFinished?.Invoke(this, _results);
		// Example: ordered by distance outside the portal shows Distance and hides Location and
		// Info; a portal search shows Info and hides Distance, and Location shows only when not
		// ordered by distance.
		bool hideLocation = settings.Where == SearchParameter.eWhere.Portal;
		_resultList.SetColumnVisible(AppResources.TextLocation, !_results.OrderByDist);
		_resultList.SetColumnVisible(AppResources.NaviDistance, _results.OrderByDist && !hideLocation);
		_resultList.SetColumnVisible(AppResources.Info, hideLocation);
		if (_results.HasResult)
		{
			FillResultList(null);
			if (string.IsNullOrEmpty(settings.TextToSearch))
			{
				_options._searchterm.KeyUp += ResultList_KeyUp;
			}
		}
		// Returned so SearchButtonClick can check for NeedSecondTry.
		return found;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ResultList_KeyUp(object sender, KeyEventArgs e)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FillResultList(PresenterExtensions.PresenterGridColumn column = null, string filter = "")
	{
		try
		{
			// PoiMark entries are replaced by their ToWp form inside the result marks themselves
			// before rows are built.
			foreach (IMarkEx current2 in _results.Marks)
			{
				if (current2.Mark is PoiMark val2)
				{
					current2.Mark = val2.ToWp;
				}
			}
			IEnumerable<SearchTreeGridItem> list;
			// An empty filter shows every mark; otherwise only marks whose name
			// ContainsCaseInvariant the filter.
			if (string.IsNullOrEmpty(filter))
			{
				list = _results.Marks.Select((IMarkEx m) => new SearchTreeGridItem(m));
			}
			else
			{
				list = from m in _results.Marks
					where m.Mark.Name.ContainsCaseInvariant(filter)
					select new SearchTreeGridItem(m);
			}
			// With a column the rows are sorted by its OrderBySource; without one they keep the
			// order of the results.
			if (column != null)
			{
				list = column.OrderBySource(list);
			}
			TreeGridItemCollection val = new TreeGridItemCollection();
			val.AddRange(list);
			_resultList.DataStore = val;
			// Selection is restored only when a mark was given by the settings; no match selects
			// nothing.
			if (_selectMarkex != null)
			{
				_resultList.SelectedItem = val.FirstOrDefault((ITreeGridItem m) => (m as SearchTreeGridItem).MarkEx.IsSame(_selectMarkex));
			}
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	bool IPresenterExtra.ProcessDoubleClick()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
	{
		// False is returned in every case; for selections needing a full tour download the
		// download runs on a thread-pool task and is awaited first.
		if (selection.IsToursNeedFullDownload)
		{
			await Task.Run(async delegate
			{
				if (_results.Marks.FirstOrDefault((IMarkEx m) => m.IsTourNeedFullDownload())?.Mark.Source != null)
				{
					string text = await new Downloader().DownloadAsString(_results.Marks.FirstOrDefault((IMarkEx m) => m.IsTourNeedFullDownload()).Mark.Source);
				}
			});
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IPresenterExtra.GotFocus()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem currentItem)
	{
		// Items are appended to the caller's collection in groups split by separators.
		items.AddRange(new List<MenuItem>
		{
			QvxApp.CommandManager.InfoCommand.CreateMenuItem(),
			QvxApp.CommandManager.SaveNewCommand.CreateMenuItem(),
			QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem(),
			new SeparatorMenuItem(),
			QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem(),
			new SeparatorMenuItem(),
			QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem(),
			new SeparatorMenuItem(),
			QvxApp.CommandManager.CopyCommand.CreateMenuItem(),
			new SeparatorMenuItem(),
			QvxApp.CommandManager.DeleteCommand.CreateMenuItem(),
			QvxApp.CommandManager.RenameCommand.CreateMenuItem()
		});
	}

	public string Title
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _title;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_title = value;
		}
	}

	public int Order
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _order;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_order = value;
		}
	}

	public UID Content
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _uid;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ActiveChanged(bool active)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Task Init(UID id)
	{
		return Task.CompletedTask;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetFocus()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx current, DropAction action)
	{
		return DropAction.None;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	Task IDragDrop.DropSelection(Selection selection, IMarkEx current, DropAction action, int index)
	{
		return Task.CompletedTask;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	DropAction IDragDrop.DropAllowFiles(string[] filelist, IMarkEx current)
	{
		return DropAction.None;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	Task IDragDrop.DropFiles(string[] filelist, IMarkEx current)
	{
		return Task.CompletedTask;
	}

	bool IDragDrop.AllowInsert
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Task UpdateAfterDelete(Selection selection)
	{
		return Task.CompletedTask;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public async Task UpdateAfterChange(Selection selection, Control ctrl, WhatsChanging status)
	{
		// Refreshes the grid rows of the changed selection; the other update hooks return at once.
		await _resultList.MarkItems(selection);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Task UpdateAfterNew(Selection oldSel, bool alreadyActive)
	{
		return Task.CompletedTask;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Task UpdateAfterUnitsChange()
	{
		return Task.CompletedTask;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private async void SearchButtonClick(object sender, EventArgs e)
	{
		// Exceptions from the search are caught so the button is still enabled again below.
		try
		{
			SearchParameter parameter = _options.Parameter;
			if (await SearchMarks(parameter) == SearchParameter.eSearchResult.NeedSecondTry)
			{
				_ = parameter.SecondTry;
			}
		}
		catch (Exception)
		{
		}
		// Runs after every attempt, whether the search ended normally or threw.
		_options._searchButton.Enabled = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ResultList_FilterResults(PresenterExtensions.PresenterGridColumn cname)
	{
		// Called by the grid with the chosen column; refills with no text filter, sorted by that
		// column.
		FillResultList(cname);
	}
}
