/*
 * Implements the presenter callbacks. Double clicks are not handled, selection changes drive map
 * highlighting, and the context menu is filled according to the command manager's selection.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Maps.MapHelpers;
using BelviVo.UI.Xplorer;
using SylaNor.Maps;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        bool IPresenterExtra.ProcessDoubleClick() => false;

        async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
        {
            OnSelectionChanged(selection);
            // Returning false reports that the presenter's default selection handling was not
            // replaced.
            return false;
        }

        void IPresenterExtra.GotFocus() { }

        void IPresenterExtra.ContextmenuOpening(MenuItemCollection contextmenu, ListPresenterItem item)
        {
            var commands = QvxApp.CommandManager;
            // For internal-layer selections, only a single drawing gets a menu: Info and a
            // separator appear only with a details flag, then Remove from map.
            if (commands.Selection.IsInternalLayer)
            {
                if (!commands.Selection.IsSingleDrawing) return;
                if (commands.Selection.HasAnyDetailsFlag())
                {
                    contextmenu.Add(commands.InfoCommand.CreateMenuItem());
                    contextmenu.Add(new SeparatorMenuItem());
                }
                contextmenu.Add(commands.RemoveFromMapCommand.CreateMenuItem());
                return;
            }

            var mapcontrol = QvxApp.MapsManager.ActiveInstance;
            // Asks the active map for its map form; if any step yields null, no drawing popup
            // items are added.
            var drawmanager = (mapcontrol?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1)?.DrawInMap;
            drawmanager?.ProcessPopup(contextmenu, commands.Selection.MarkFirstItem, true, true);

            // The standard commands follow any drawing items, grouped by separators.
            contextmenu.AddRange(new List<MenuItem>()
            {
                commands.InfoCommand.CreateMenuItem(),
                commands.SaveNewCommand.CreateMenuItem(),
                commands.ShowInXplorerCommand.CreateMenuItem(),
                new SeparatorMenuItem(),
                commands.ShowInMapCommand.CreateMenuItem(),
                commands.RemoveFromMapCommand.CreateMenuItem(),
                new SeparatorMenuItem(),
                QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem(),
                new SeparatorMenuItem(),
                commands.CopyCommand.CreateMenuItem(),
                new SeparatorMenuItem(),
                commands.DeleteCommand.CreateMenuItem(),
                commands.RenameCommand.CreateMenuItem(),
                new SeparatorMenuItem(),
                commands.PrintListCommand.CreateMenuItem(),
                commands.ExportCommand.CreateMenuItem(),
                commands.SendCommand.CreateMenuItem()
            });
        }
    }

}
