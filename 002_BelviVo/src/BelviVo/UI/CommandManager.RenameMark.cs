/*
 * Command handlers that act on the current selection. They rename the selection's first mark, send
 * the selection out as external data, show the first mark in the explorer, and run a command while
 * discarding any exception it throws.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI
{
    public partial class CommandManager
    {
        internal async void RenameMark(object parameter)
        {
            var markEx = (IMarkEx)this.Selection.MarkExFirstItem;
            var newName = await Ask.AskForName(AppResources.RenameText + Strings.Get(902) + DbHelper.DatatypesToString(markEx.Datatype), markEx.Mark.Name);
            // A null or empty answer, such as from a cancelled prompt, leaves the mark unchanged
            // and skips saving.
            if (string.IsNullOrEmpty(newName)) return;
            markEx.Mark.Name = newName;
            await markEx.Save(false);
            // The whole selection is refreshed only after the save has finished.
            await this.UpdateAfterChange(this.Selection, null, WhatsChanging.Data);
        }

        internal async void OnExternalData(object sender, EventArgs e)
        {
            ExternalData.SendOutUI(Selection);
        }

        private async void OnCommandIgnored(object sender, EventArgs e)
        {
        }

        private async void OnExecuteIgnoringErrors(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the awaited command is caught and dropped here, so it never
                // leaves this async void handler.
                await ExecuteAsync(sender, e);
            }
            catch (Exception)
            {
            }
        }

        async void OnShowInXplorer(object sender, EventArgs e)
        {
            await QvxApp.XplorerManager.ShowMark((IMarkEx)Selection.MarkExFirstItem);
        }
    }
}
