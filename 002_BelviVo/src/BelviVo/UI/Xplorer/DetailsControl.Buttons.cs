using System;
using Eto.Forms;
using BelviVo.Planning;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        private async void ButtonPlan_onClick(object sender, EventArgs e)
        {
            await TourPlanning.ReactivateIfActive(_selection.MarkExFirstItem);
        }

        private async void Button_onReCompute(object sender, EventArgs e)
        {
            // jUV runs only after pUu completes, so it sees the recomputed state.
            await pUu();
            jUV();
        }

        /// <summary>
        /// New marks and marks that are not basic database marks both go through ShowMark with the
        /// parent's first mark; only a basic database mark that is not new is passed itself to SelectMark.
        /// </summary>
        private async void ButtonRemove_onClick(object sender, EventArgs e)
        {
            if (_selection.IsBasicDatabaseMarkNew)
                await QvxApp.XplorerManager.ShowMark(_selection.Parent.MarkExFirstItem);
            else if (_selection.IsBasicDatabaseMark)
                await QvxApp.XplorerManager.SelectMark(_selection.MarkExFirstItem);
            else
                await QvxApp.XplorerManager.ShowMark(_selection.Parent.MarkExFirstItem);
        }

        private async void ButtonSelect_onClick(object sender, EventArgs e)
        {
            await SelectTable.Start(_selection);
            // jUV runs after rXb has finished with the selection.
            jUV();
        }
    }
}
