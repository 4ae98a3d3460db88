/*
 * Handlers for menu actions on one package file: each takes the file the action was picked for.
 * The marker handler looks up installed items by the file's URL and either shows a message or
 * shows them on the map. The other handlers copy the URL or pass the file to the control's
 * download routines.
 */
using Eto.Forms;
using Eto.Drawing;
using System;
using System.IO;
using LanraVia.Packages;
using LanraVia.Db;
using static LanraVia.Packages.QvFiles;
using static LanraVia.Packages.QvFiles.QvFilesManager;
using PushButton = Eto.Forms.Button;
using ComboBox = Eto.Forms.DropDown;
using BelviVo.UI.Xplorer;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Packages
{
    public partial class DownloadControl : TableLayout, IPresenterExtra
    {
        private async void OnPressOpenShowMarker(LanraVia.Packages.QvFiles.File qmpfile)
        {
            var list = await _qmpManager.GetInstalledMarkex(qmpfile.Url);

            // A null result and an empty list are treated alike, so either one gives the not-found
            // message with the file's name.
            if (list == null || list.Count <= 0)
            {
                Helper.Message(AppResources.TextNotFound + Wj.SJ0.Q903(188498) + qmpfile.Name, MessageBoxType.Information);
            }
            else
            {
                // The found items are wrapped in a selection so the map can show them as one
                // group.
                await ShowInMap.ShowInMapAsync(new Selection(list));
            }
        }

        private async void OnPressOpenUrlButton(LanraVia.Packages.QvFiles.File qmpfile)
        {
            Clipboard.Instance.Text = qmpfile.Url;
        }

        private async void OnPressGetButton(LanraVia.Packages.QvFiles.File qmpfile)
        {
            await Download(qmpfile);
        }

        private async void OnPressInstallButton(LanraVia.Packages.QvFiles.File qmpfile)
        {
            await DownloadFile(qmpfile);
        }
    }
}
