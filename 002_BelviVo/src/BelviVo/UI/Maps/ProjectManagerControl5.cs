/*
 * Moves map highlighting from the previous selection to the new one.
 */
using LanraVia.Db;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        async void OnSelectionChanged(Selection selection)
        {
            if (selection == null) return;
            if (_prevSelection.HasTracksOrRoutesOrWps)
                await QvxApp.MapsManager.Active.UpdateAfterChange(_prevSelection, null, WhatsChanging.RemoveHighlightInMap);
            // The previous selection is cleared even when highlighting is off, so any old
            // highlight goes away on the next change.
            _prevSelection.Clear();
            if (!QvxApp.Settings.Maps.PMHighlightSelectedInMap) return;
            if (selection.HasTracksOrRoutesOrWps)
            {
                await QvxApp.MapsManager.Active.UpdateAfterChange(selection, null, WhatsChanging.HighlightInMap);
                var map = QvxApp.MapsManager.GetActiveMapControl();
                map.Layer.SortByDrawOrder();
                map.RequestRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
            }
            // A clone is kept so that later changes to the caller's selection don't affect what
            // gets removed.
            _prevSelection = selection.Clone;
        }
    }
}
