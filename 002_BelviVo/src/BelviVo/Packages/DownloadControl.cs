/*
 * Builds a package download dialog: the user picks a download server, the server's file list is
 * fetched, and the packages are shown filtered by category and free text. The constructor lays out
 * the controls and starts loading the default server list into the server picker. Picking a server
 * downloads its file list, fills the category picker and rebuilds the list. Changing the category
 * or typing in the filter rebuilds the list again. Selecting an item enables a button that opens
 * the same context menu the list uses. ShowDialog calls LoadDialog first, so the shared static
 * dialog exists before it is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Packages;
using BelviVo.UI;
using BelviVo.UI.Xplorer;

namespace BelviVo.Packages;
public partial class DownloadControl : TableLayout, IPresenterExtra
{
    /// <summary>
    /// Shared by all callers: LoadDialog creates it once with a DownloadControl as its content.
    /// </summary>
    static DialogEx _dialog = null!;
    /// <summary>
    /// LoadDialog returns at once when this is true.
    /// </summary>
    static bool _dialogLoaded;
    static string App_Settings_QvDownloadServerName = "";

    LanraVia.Packages.QvFiles _qvFiles = null!;
    LanraVia.Packages.QvFiles.FileList _filelist = null!;
    LanraVia.Packages.PackageManager _qmpManager = null!;
    OptionPicker<LanraVia.Packages.QvFiles.Server> _pickServer = null!;
    OptionPicker<string> _pickCat = null!;
    Button btnItemclick = null!;
    ReportProgressControl _progress = null!;
    ListPresenter _list = null!;
    Label _lblServerinfo = null!;
    LinkButton _serverUrl = null!;

    LabelTextbox _filter = null!;

    UITimer _timer = null!;
    IEnumerable<UI.Xplorer.PackagefilesTreeGridItem> _items = null!;
    /// <summary>
    /// Loads the control's CSS resource first, then creates an 870 by 668 dialog around a new
    /// control.
    /// </summary>
    public static async Task LoadDialog()
    {
        if (_dialogLoaded)
            return;

        await WebResourceCss.LoadFromCoreResources(AllMyData.DownloadControlCSS);

        _dialog = new DialogEx(870, 668);

        // Setting the content attaches the control to the shared static dialog. Only one control
        // instance backs every ShowDialog call.
        var ctrl = _dialog.Content = new DownloadControl();
    }
    /// <summary>
    /// Returns without doing anything while the dialog is already visible, so a second call does
    /// not open a second modal over the first.
    /// </summary>
    public static async Task ShowDialog()
    {
        await LoadDialog();

        if (_dialog.Visible)
            return;

        await _dialog.ShowModalAsync();
    }
    /// <summary>
    /// Category value that means no category filter: when the picker's selection equals it, every
    /// file in the list is kept.
    /// </summary>
    string _catAll;
    public DownloadControl()
    {
        var labelWidth = 70;
        var width = 200;
        var gap = 6;

        _progress = new ReportProgressControl(false, true, false);

        _lblServerinfo = new Label() { Text = "test" };

        _serverUrl = new LinkButton { Visible = false };
        _serverUrl.Click += OnServerUrlClick;

        _pickServer = new OptionPicker<LanraVia.Packages.QvFiles.Server>(nameof(_pickServer), labelWidth, width, 0);

        _pickServer.OnNewValue += PickServerOnNewValue;

        _pickCat = new OptionPicker<string>(AllMyData.M.Globals.CategoryTranslationAll, labelWidth, width, 0);

        _pickCat.OnNewValue += _pickCat_OnNewValue;

        _filter = new LabelTextbox(nameof(_filter), "", labelWidth, width, false, true, "");

        _filter.KeyUp += _filter_KeyUp;

        var btnServer = new Button { ToolTip = AllMyData.M.Globals.Menuitem10, Image = UI.Icons.IconFactory.GetToolbarDynamicIcon("server", 0, 2), MinimumSize = EtoHelper.ButtomImageSize, Tag = nameof(btnItemclick) };
        btnServer.Click += OnServerUrlClick;

        // Stays disabled until ProcessSelectionChanged sees a selected item, and is disabled again
        // whenever the list is rebuilt.
        btnItemclick = new Button { Image = UI.Icons.IconFactory.GetToolbarDynamicIcon(AllMyData.M.Globals.Menuitem10Icon, 0, 2), Size = new(200, 70), Tag = nameof(btnItemclick), Enabled = false };
        btnItemclick.Click += OpenContextmenuOfPresenter;

        // Passes this control as the IPresenterExtra, so the list's context menu, double-click and
        // selection events come back to the methods below.
        _list = new ListPresenter(default(LanraVia.Db.SelectionCreator), this, null, false, false, false, null, null) { ShowHeader = false, GridLines = GridLines.None, AllowMultipleSelection = false };

        _list.Columns.Add(PresenterExtensions.MultiTextColumn("", "Name", "Version", "Creator"));
        _list.Columns.Add(PresenterExtensions.Description(AllMyData.M.Cell.DescriptionItemCat, 150));

        Padding = gap; Spacing = new Size(gap,gap);

        Rows.Add(StandardLayouts.CenterVertical(_pickServer, btnServer, btnItemclick, null));
        Rows.Add(_pickCat);
        Rows.Add(_filter);
        Rows.Add(_progress);
        Rows.Add(_lblServerinfo);
        Rows.Add(_serverUrl);
        Rows.Add(_list);

        _qvFiles = new LanraVia.Packages.QvFiles();

        // The progress callback lets package manager operations report through the progress row of
        // this layout.
        _qmpManager = new PackageManager(new AllMyData(QvxApp.DatabaseFactory, QvxApp.FileOperations, QvxApp.HomeDir), _progress.ReportProgress);

        // Starts filling the server picker; the task is not awaited here.
        TryLoadXml();
    }

    /// <summary>
    /// Each key release re-runs the filter against the current category, so the list follows the
    /// typed text.
    /// </summary>
    private void _filter_KeyUp(object sender, KeyEventArgs e)
    {
        OnPickCatOnNewValue();
    }
    /// <summary>
    /// Clears the text filter first, so the new category is not narrowed by text typed for the old
    /// one. The link is shown only when the file list has a non-empty original URL.
    /// </summary>
    private void _pickCat_OnNewValue(string value)
    {
        _filter.Text = "";
        OnPickCatOnNewValue();
        _serverUrl.Visible = !_filelist.OriginalUrl.IsEmpty();
        _serverUrl.ToolTip = _filelist.OriginalUrl;
        _serverUrl.Text = _filelist.OriginalUrl + " ...";
    }
    /// <summary>
    /// Filters in two stages: first by category, unless the all-categories value is selected, then
    /// by text. It then replaces the list's data store, shows the count and server info, and
    /// disables the item button because the old selection is gone.
    /// </summary>
    void OnPickCatOnNewValue()
    {

        try
        {
            var items = _filelist.Files;

            if (_pickCat.SelectedItem != null)
            {
                if (!_pickCat.SelectedItem.Equals(_catAll))
                { 
                    items = _filelist.Files.Where(f => f.Categories.Contains(_pickCat.SelectedItem)).ToList();
                }
            }

            if(!_filter.Text.IsEmpty())
            {
                var filterstr = _filter.Text;
                // Matches if any public string property of the file contains the text, using
                // case-sensitive ordinal comparison. For example, "Map" matches a file named
                // "MapTools" but not one named "maptools".
                items = items.Where(f => f.GetType().GetProperties().Any(p => p.GetValue(f) is string ps && ps.Contains(filterstr))).ToList();
            }

            _items = items.Select(f => CreateTreeGridItem(f));
            _list.DataStore = new TreeGridItemCollection(_items);

            _progress.ReportProgress(DbHelper.CountRecords(EnumsConsts.eDatatypes.Qmp, items.Count), LanraVia.eReportStatus.ProcessStarted, 0);

            _lblServerinfo.Text = _filelist.FileListServerInfo;

            btnItemclick.Enabled = false;
        }
        catch(Exception ex)
        {

        }
    }


    #region ContextMenu
    /// <summary>
    /// Builds a new menu on each click and fills it through the same ContextmenuOpening path the
    /// list uses.
    /// </summary>
    private void OpenContextmenuOfPresenter(object? sender, EventArgs e)
    {
        var cm = new ContextMenuEx();

        ((IPresenterExtra)this).ContextmenuOpening(cm.Items, _list.SelectedItem as ListPresenterItem);

        cm.Show();
    }
    #endregion

    #region IPresenterExtra
    async void IPresenterExtra.ContextmenuOpening(MenuItemCollection menuitems, ListPresenterItem currentlistitem)
    {
        list_ContextmenuItemClick(currentlistitem, menuitems);
    }
    void IPresenterExtra.GotFocus() { }
    /// <summary>
    /// An installed package opens its Manual address; any other package shows the list's context
    /// menu instead. Returns true in every case.
    /// </summary>
    bool IPresenterExtra.ProcessDoubleClick()
    {
        if (_list.SelectedItem != null)
        {
            var qmpfile = ((UI.Xplorer.PackagefilesTreeGridItem)_list.SelectedItem).File;

            if (qmpfile.PackageStatus == PackageManager.eNewPackageStatus.Installed)
                App.ChromiumEmbedded.ProcessUri(qmpfile.Manual);
            else
                _list.ContextMenu.Show();
        }

        return true;
    }

    async Task<bool> IPresenterExtra.ProcessSelectionChanged(LanraVia.Db.Selection selection)
    {
        btnItemclick.Enabled = _list.SelectedItem != null;

        return true;
    }
    #endregion

    #region Download
    void OnServerUrlClick(object sender, EventArgs e)
    {
        App.ChromiumEmbedded.ProcessUri(_filelist.OriginalUrl);
    }

    /// <summary>
    /// Hands the current server list to EditQvFiles, then reselects the server with the same QvUrl.
    /// If none matches, it selects the first server; on an empty list First throws and the catch
    /// ends the method.
    /// </summary>
    private async Task dlgXml_ButtonPressedClicked(LanraVia.Packages.QvFiles.Server server)
    {
        try
        {
            _qvFiles = await _qmpManager.EditQvFiles(server, _qvFiles.ToFile(AllMyData.PackageFiles), App_Settings_QvDownloadServerName);

            var s1 = _qvFiles.Servers.FirstOrDefault(s => s.QvUrl == server.QvUrl);
            if (s1 != null)
            {
                _pickServer.Values = _qvFiles.Servers;
                _pickServer.SelectedItem = s1;
            }
            else
            {
                _pickServer.SetValues(_qvFiles.Servers, _qvFiles.Servers.First());
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Downloads the chosen server's file list, replaces the category choices and rebuilds the
    /// list. If the download throws, the previous list stays in place.
    /// </summary>
    async void PickServerOnNewValue (LanraVia.Packages.QvFiles.Server value)
    {
        try
        {
            _filelist = await value.QvUrl!.DownloadQvFiles();

            _pickCat.Values = _filelist.Categories;
            OnPickCatOnNewValue();
        }
        catch
        {

        }
    }
    async Task TryLoadXml()
    {
        try
        {
            _qvFiles = await _qmpManager.GetDefaultQvFiles();
            _pickServer.Values = _qvFiles.Servers;
        }
        catch
        {

        }
    }
    /// <summary>
    /// Resets the list, the server info and the link text back to empty.
    /// </summary>
    void Clear()
    {
        _list.Clear();
        _lblServerinfo.Text = "";
        _serverUrl.ToolTip = "";
        _serverUrl.Text = "";
    }
    #endregion
    #region Fileinfo
    async Task LoadRelatedFilestream(LanraVia.Packages.QvFiles.File qmpfile)
    {
        await _qmpManager.GetRelatedFilestream(qmpfile);
    }
    /// <summary>
    /// Opens the dataset in the embedded browser only when GetQidDataset returns one.
    /// </summary>
    async Task Info(LanraVia.Packages.QvFiles.File qmpfile)
    {
        var qid = _qmpManager.GetQidDataset(qmpfile);

        if (qid != null)
        {
            await App.ChromiumEmbedded.ProcessQid(qid);
        }        
    }
    async Task Download(LanraVia.Packages.QvFiles.File qvfile)
    {
        await _qmpManager.DownloadQvfile(qvfile);
    }
    #endregion
}
#region DataControl
/// <summary>
/// Row item for the package list; it keeps the source file so that double-click can read it back.
/// </summary>
class PackagefilesTreeGridItem : TreeGridItem
{
    public LanraVia.Packages.QvFiles.File File;

    public PackagefilesTreeGridItem(LanraVia.Packages.QvFiles.File value)
    {
        File = value;

        // Column 0 puts the first category, the compressed size and the dependency on three lines.
        // Column 1 is version:name, so version 1.2 of "Tools" shows "1.2:Tools", and ":Tools" when
        // there is no newest asset.
        Values = new[]{
        value.Categories?.FirstOrDefault()+ $"\r\n{value.CompressedFileSize}\r\n{value.Dependency}",  //0
        $"{value.NewestAsset?.Version}:{value.Name}",  //1
        value.Creator,  //2
        value.Manual   //3
        };
    }
}
#endregion
