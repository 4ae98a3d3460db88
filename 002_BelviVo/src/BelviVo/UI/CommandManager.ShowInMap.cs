/*
 * Two CommandManager handlers: one refreshes every map control, every explorer control and then
 * the info dialogs after a units change, awaiting each in turn; the other shows the current
 * selection on a map, choosing its route by the focussed control and the selection's datatype.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Maps;
using BelviVo.Settings;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI
{
  public partial class CommandManager
  {
    private async Task UpdateAllAfterUnitsChange()
    {
      foreach (MapControlWithToolbar mapControl in QvxApp.MapsManager)
      {
        await mapControl.UpdateAfterUnitsChange();
      }
      foreach (XplorerControlWithToolbar xplorerControl in QvxApp.XplorerManager)
      {
        await xplorerControl.UpdateAfterUnitsChange();
      }
      await QvxApp.XplorerManager.InfoDialogs.UpdateAfterUnitsChange();
    }

    public async void OnShowInMap(object sender = null, EventArgs e = null)
    {
      // With an explorer or the info dialog focussed the selection goes to a map; otherwise this
      // control's own map is zoomed to the selection's bounding box.
      if (this.FocussedControlIsXplorer || this._focussedControl == SelectionCreator.InfoDialog)
      {
        // Only a Dem2 selection whose first Mark is not a DEM takes the asynchronous route.
        if (this.Selection.Datatype == EnumsConsts.eDatatypes.Dem2 && !DemTools.IsDem(this.Selection.First().Mark))
        {
          await ShowInMap.ShowInMapAsync(this.Selection);
          return;
        }
        QvxApp.MapsManager.Active.AddSelectionNow(this.Selection, MapSettings.ShowInMapParameters.JustAddToMapExtent);
        return;
      }
      ((IMapControlQvm3)this._map).CurrentVisibleMapDetail = this.Selection.BoundingBox;
    }
  }
}
