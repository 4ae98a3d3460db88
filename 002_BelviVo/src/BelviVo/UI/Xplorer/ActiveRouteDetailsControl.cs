/*
 * Shows details for an active route by reusing the base details view, then hiding three route
 * tabs, the options button and the name box, and relabeling the save button with the first marked
 * item's name. Leaving with unsaved changes asks the user to confirm discarding them.
 */
using LanraVia.Db;
using System;
using System.Threading.Tasks;
using LanraVia.Localization;
using BelviVo.UI.Icons;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class ActiveRouteDetailsControl : DetailsControl
    {
        internal static ActiveRouteDetailsControl instance;

        /// <summary>
        /// The base receives a null toolbar owner.
        /// </summary>
        public ActiveRouteDetailsControl(Action<Selection> onFavsChanged, string id)
          : base((XplorerControlWithToolbar)null, onFavsChanged, id)
        {
        }

        public override Task ShowDetails(Selection selection, Type tab = null)
        {
            // The base task is returned without being awaited, so the control changes below run as
            // soon as the base call returns.
            var ret = base.ShowDetails(selection, tab);
            _lazyTabControl.SetTabVisible(typeof(ActiveRouteSetupTab), false);
            _lazyTabControl.SetTabVisible(typeof(ActiveRouteProgressTab), false);
            _lazyTabControl.SetTabVisible(typeof(ActiveRouteSummaryTab), false);
            _saveButton.Button.Image = IconFactory.GetToolbarDynamicIcon("plus", 0, 2);
            _saveButton.Button.Text = AppResources.Save + "..." + selection.MarkFirstItem.Name;
            _optionsButton.Visible = false;
            _txtName.Visible = false;
            return ret;
        }

        public override async Task<bool> CheckDirtySavedCancel()
        {
            bool ret = false;
            // A clean selection returns false without asking; true is returned only when the user
            // cancels.
            if (_selection.Dirty)
                while (true)
                {
                    if (Helper.MessageBoxShowOkCancel(AppResources.NaviCancelRecalc, null, MessageBoxDefaultButton.OK))
                    {
                        // OK discards the pending changes by clearing the flag and reloading the
                        // selection before the view is redrawn.
                        _selection.Dirty = false;
                        _selection.Reload();
                        RefreshDetails();
                        ret = false;
                        break;
                    }
                    else
                    {
                        ret = true;
                        break;
                    }
                }
            return ret;
        }
    }
}
