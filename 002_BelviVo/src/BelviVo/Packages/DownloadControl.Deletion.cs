/*
 * Removes an installed package after the user confirms and refreshes the download view. OnDelete
 * asks first, hands the package's installed items to Delete.zOl, and only then deletes the files,
 * marks the entry NotPresent, reloads the list and routing files, and removes the cached download.
 */
namespace BelviVo.Packages
{
    using LanraVia;
    using LanraVia.Db;
    using LanraVia.Localization;
    using LanraVia.Packages;
    using static LanraVia.Packages.QvFiles;
    using BelviVo.UI.Xplorer;
    using BelviVo.UI.Xplorer.Dialogs;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Delete = UI.Xplorer.Dialogs.Delete;

#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed

    public partial class DownloadControl : Eto.Forms.TableLayout, IPresenterExtra
    {
        /// <summary>
        /// The servers are reloaded first; files are then loaded for whichever server is selected
        /// once that finishes.
        /// </summary>
        async void OnDownload()
        {
            await ReloadServers();
            await ReloadFiles(_pickServer.SelectedItem);
        }

        async Task OnDelete(File qmpfile)
        {
            if (Helper.MessageBoxShowOkCancel(string.Format(AppResources.PackageDeleteMessage, qmpfile.Name), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                // The installed items are looked up before anything is removed, because Delete.zOl
                // receives them.
                var mkInPackage = await _qmpManager.GetInstalledMarkex(qmpfile.Url);

                // The package files are deleted only when this returns true; otherwise nothing
                // changes.
                if (await Delete.zOl(mkInPackage, DeleteMode.RemoveAskForFiles))
                {
                    var message = _qmpManager.DeleteFiles(qmpfile.Url);
                    qmpfile.VersionInfo = PackageManager.eNewPackageStatus.NotPresent;
                    _list.ReloadData();

                    LanraVia.Navi.RouterDbFactory.RefresRoutingFiles();

                    if (!string.IsNullOrEmpty(message))
                    {
                        Helper.Message(message, Eto.Forms.MessageBoxType.Information);
                    }

                    // The cached file name is the URL's last '/' segment, so "a/b/pkg" becomes
                    // DownloadsDir/pkg.
                    var downloadFilename = System.IO.Path.Combine(QvxApp.DownloadsDir, qmpfile.Url.Split('/').Last());
                    if (System.IO.File.Exists(downloadFilename))
                    {
                        System.IO.File.Delete(downloadFilename);
                    }
                }
            }
        }
    }
}
