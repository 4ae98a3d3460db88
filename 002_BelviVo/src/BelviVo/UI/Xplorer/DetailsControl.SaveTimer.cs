/*
 * Runs when the save timer fires and a save is pending: it saves the panel's edits to the
 * selection, adds an undo point if there is none, persists the selection and notifies the command
 * manager. On failure it resets the panel and shows the error.
 */
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Controls;
using System;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Eto.Forms.Panel
    {
        private async void _saveTimer_Elapsed()
        {
            if (_save)
            {
                // The flag is cleared before the awaits so a later tick won't repeat this save.
                _save = false;

                WhatsChanging wc;
                try
                {
                    try
                    {
                        SaveChanges(out wc);

                        if (!_selection.HasUndoPoint)
                            QvxApp.UndoManager.Add(_selection, wc, _actionAfterSave);

                        // True only when everything changed.
                        _selection.Save(wc == WhatsChanging.eEverything);

                        await QvxApp.CommandManager.UpdateAfterChange(_selection, this, wc);
                    }
                    catch (Exception ex)
                    {
                        _save = false;
                        ResetAll(true, false);
                        Helper.ShowErrorMessage(ex, false, null);
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the dirty state matches the selection.
                    UpdateDirty(_selection.Dirty);
                }
            }
        }

        /// <summary>
        /// The caller can't await this reload.
        /// </summary>
        private async void StartUpdate()
        {
            await ReloadUI();
        }
    }
}
