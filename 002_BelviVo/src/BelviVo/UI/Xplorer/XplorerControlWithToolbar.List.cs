using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.Search;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// What the list asks of its explorer.
    /// </summary>
    public partial class XplorerControlWithToolbar
    {
        /// <summary>
        /// The drawing tools of the active map; null without a map.
        /// </summary>
        public DrawManager DrawManager => QvxApp.MapsManager.GetActiveMapControl()?.DrawInMap;

        /// <summary>
        /// Sets the add and import commands up for the selection before they go in a menu.
        /// </summary>
        public void AddCommands(Selection selection)
        {
            // The setter brings the toolbar commands up to date.
            if (selection != null && selection != Selection)
                Selection = selection;
            else
                UpdateToolbar();
        }

        /// <summary>
        /// Selects the track being recorded in the tree and the list.
        /// </summary>
        public async void UpdateCurrentMytracks(IMarkEx track)
        {
            if (track != null)
                await SelectMark(track);
        }

        /// <summary>
        /// Draws the maps again, after records were added to them.
        /// </summary>
        public Task RefreshCurrentMap()
        {
            QvxApp.MapsManager.NotifyRenderLoop();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the list's column menu; it shows at the mouse, where the header was clicked.
        /// </summary>
        public void RemoveColumns(int x, int y)
        {
            ListControl.OpenColumnMenu();
        }

        /// <summary>
        /// Opens the search panel on the selection.
        /// </summary>
        public void CustomFindFilesControl(Selection selection)
        {
            MultiSearchControl.SetCurrentSelection(selection);
            MultiSearchControl.PerformClickSearchMenu(true);
        }
    }
}
