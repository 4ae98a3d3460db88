/*
 * Shows the package download dialog and fills its server, file and category pickers. Download
 * hosts a new DownloadControl in a modal dialog that has only a close button. ReloadServers
 * fetches the server list, puts the local server first and the map server last, then restores the
 * saved server or falls back to a default. ReloadFiles loads the chosen server's files, checks
 * each package's status and fills the category picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Packages;
using static LanraVia.Packages.QvFiles;
using BelviVo.UI;
using BelviVo.UI.Xplorer;

namespace BelviVo.Packages;

public partial class DownloadControl : TableLayout, IPresenterExtra
{
    public static async Task Download()
    {
        var dialogSize = new Eto.Drawing.Size(600, 800);
        var packageControl = new DownloadControl();
        var dialog = new DialogEx(AppResources.PackageDownload, AppResources.PackageDownloadHint, packageControl, Wj.SJ0.Q903(180350));

        dialog.Size = dialogSize;

        // The dialog is reduced to a single button, and that button is relabelled as Close.
        dialog.OnlyCloseButton();

        dialog.AbortButton.Text = AppResources.CloseButton;

        await dialog.ShowModalAsync();
    }

    async Task ReloadFiles(Server server)
    {
        if (server == null)
        {
            return;
        }

        FileList filelist;

        // Directory servers return here before _filelist or the picker states are touched, so the
        // previous list stays in place.
        if ( server.Type == Server.Types.Directory )
        {
            return;
        }
        else
        {
            filelist = await _qvFiles.GetFiles(server, _progress.ReportProgress);
        }

        _filelist = filelist;

        if (_filelist != null)
        {
            // Extract file list

            _filelist.Files ??= new List<File>();

            AssignIconsTo(server);

            // AllFiles is assigned before the status checks, and each check is awaited in turn.
            _qmpManager.AllFiles = _filelist.Files;

            foreach (var file in _filelist.Files)
            {
                await _qmpManager.CheckPackageStatus(file);
            }

            // Extract category list

            var categories = _filelist.GetCategories();

            // The first category is kept as the all-categories entry and selected by default.
            _catAll = categories[0];

            _pickCat.Values = categories;
            _pickCat.SelectedItem = _catAll;

            if (categories.Contains(PackageManager.eNewPackageStatus.UPDATE.ToString()))
            {
                Helper.Message(AppResources.PackageUpdatesAvailable, MessageBoxType.Information);
            }
        }

        // Once a fetch has run, the category and filter controls are enabled exactly when it
        // returned a list.
        _pickCat.Enabled = _filelist != null;
        _filter.Enabled = _filelist != null;
    }

    async Task ReloadServers()
    {
        var serverlist = await _qvFiles.GetServers(_progress.ReportProgress, QvFiles.DefaultServerListQvx2022);

        serverlist?.Insert(0, PackageServers.LocalServer);

        serverlist?.Add(MapsForge.OpenAndroMapsServer);

        // A null list clears the picker and leaves no selection.
        _pickServer.Values = serverlist;

        if (serverlist == null)
        {
            return;
        }

        foreach (var server in serverlist)
        {
            // The commercial shop server is never reselected from the saved name.
            if (App_Settings_QvDownloadServerName == server.Name && server.Name != QvShopCommercialMaps.MyQvShopMapsServer.Name)
            {
                _pickServer.SelectedItem = server;
                break;
            }
        }

        if (_pickServer.SelectedItem == null)
        {
            if ( PlatformDependant.IsERX )
            {
                _pickServer.SelectedItem = serverlist.Find( s => s.Name == _qmpManager.ServerNameCloud );
            }
            else
            {
                _pickServer.SelectedItem = serverlist.FirstOrDefault();
            }
        }
    }
}
