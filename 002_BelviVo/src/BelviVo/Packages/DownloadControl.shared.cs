/*
 * Builds the right-click menu for one package file in the download list and keeps the options
 * button in step with the list selection. Before building the menu, it refreshes the file's
 * package status. Every action item starts disabled, and the file's status then switches on only
 * the actions that apply. The items are always added in one fixed layout. The selection helper
 * enables the options button and sets its tooltip from the current selection.
 */
using System;
using Eto.Forms;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto;
using System.IO;
using Newtonsoft.Json;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using BelviVo.UI;
using BelviVo.UI.Icons;
using LanraVia.Packages;
using static LanraVia.Packages.QvFiles;
using BelviVo.Properties;

namespace BelviVo.Packages
{
    public partial class DownloadControl : TableLayout, IPresenterExtra
    {
        /// <summary>
        /// Because the status check is awaited before any item is built, the switch below reads a
        /// freshly updated VersionInfo rather than a stale one.
        /// </summary>
        public async void list_ContextmenuItemClick(ListPresenterItem currentlistitem, MenuItemCollection menuitems)
        {
                var me = this;

                // With no item under the cursor, the menu collection is left untouched.
                if (currentlistitem == null)
                    return;

                var qmpfile = (currentlistitem as UI.Xplorer.PackagefilesTreeGridItem).File;
                await _qmpManager.CheckPackageStatus(qmpfile);

                var mnuShowWebpage = new ButtonMenuItem { Text = LanraVia.Localization.AppResources.OpenWebpage };
                mnuShowWebpage.Enabled = false;
                // Each click handler captures qmpfile, so the action targets the file the menu was
                // opened for, even if the selection changes later.
                mnuShowWebpage.Click += (s, a) => App.ChromiumEmbedded.ProcessUri(qmpfile.Manual);

                ButtonMenuItem mnuInstall = new ButtonMenuItem();
                mnuInstall.Text = LanraVia.Localization.AppResources.DownloadAndInstall;
                mnuInstall.Enabled = false;
                mnuInstall.Click += (s, a) => me._qmpManager.InstallOrUpdatePackage(qmpfile);

                var mnuDelete = new ButtonMenuItem
                {
                    Text = LanraVia.Localization.AppResources.AppBarDeleteButtonText
                };
                mnuDelete.Image = IconFactory.GetToolbarDynamicIcon("fa-trash", 0, 2);
                mnuDelete.Enabled = false;
                mnuDelete.Click += (s, a) => me.DeleteFile(qmpfile);

                var mnuCopyShareAddress = new ButtonMenuItem();
                mnuCopyShareAddress.Text = LanraVia.Localization.AppResources.CopyDownloadAddress;
                mnuCopyShareAddress.Enabled = false;
                mnuCopyShareAddress.Click += (s, a) => me.OnPressOpenUrlButton(qmpfile);

                var mnuOnMap = new ButtonMenuItem { Text = LanraVia.Localization.AppResources.TextShowInMap };
                mnuOnMap.Enabled = false;
                mnuOnMap.Click += (s, a) => me.OnPressOpenShowMarker(qmpfile);

                var mnuManage = new ButtonMenuItem();
                mnuManage.Text = AppResources.TextShowInDb;
                mnuManage.Enabled = false;
                mnuManage.Click += (s, a) => me._qmpManager.UpdateJson(qmpfile);

                // Example: a file whose status is NotPresent gets only Install and Copy download
                // address enabled. Unknown enables nothing but still adds every item, greyed out.
                // Any unlisted status returns before anything is added, so no items appear at all.
                switch (qmpfile.VersionInfo)
                {
                    case PackageManager.eNewPackageStatus.NotPresent:
                        mnuInstall.Enabled = true;
                        mnuCopyShareAddress.Enabled = true;
                        break;
                    case PackageManager.eNewPackageStatus.OpenVariantExists:
                        mnuDelete.Enabled = true;
                        mnuOnMap.Enabled = true;
                        mnuManage.Enabled = true;
                        break;
                    case PackageManager.eNewPackageStatus.InstallationAvailable:
                        mnuDelete.Enabled = true;
                        mnuInstall.Enabled = true;
                        mnuCopyShareAddress.Enabled = true;
                        break;
                    case PackageManager.eNewPackageStatus.UpdateAvailable:
                        mnuShowWebpage.Enabled = true;
                        mnuInstall.Enabled = true;
                        break;
                    case PackageManager.eNewPackageStatus.Unknown:
                        break;
                    default:
                        return;
                }

                // The order is fixed: webpage, install, copy address, separator, map, manage,
                // separator, delete. Disabled items are still shown.
                menuitems.Add(mnuShowWebpage);
                menuitems.Add(mnuInstall);
                menuitems.Add(mnuCopyShareAddress);
                menuitems.Add(new SeparatorMenuItem());
                menuitems.Add(mnuOnMap);
                menuitems.Add(mnuManage);
                menuitems.Add(new SeparatorMenuItem());
                menuitems.Add(mnuDelete);
        }       

        private async Task<bool> IsAnyItemSelected()
        {
                // The options button is usable only while a list item is selected.
                btnItemclick.Enabled = _list.SelectedItem != null;
                // The conditional keeps the cast and File access on the enabled branch only, so an
                // empty selection never dereferences a null item. A selected file's name is
                // appended to the tooltip.
                btnItemclick.ToolTip = !btnItemclick.Enabled ? LanraVia.Localization.AppResources.AppBarOptionsText : LanraVia.Localization.AppResources.AppBarOptionsText + " '" + (_list.SelectedItem as UI.Xplorer.PackagefilesTreeGridItem).File.Name;

            // The return value is false whatever the selection. The outcome is visible only
            // through the button's Enabled state.
            return false;
        }
    }
}
