/*
 * Sends selection updates to each explorer control, the explorer info dialogs, each map control
 * and each extra updater in _moreUpdater, awaiting each view in turn. A new-data notification
 * about the manager's own Selection then empties it and recomputes the commands. A change to a
 * selection with IsDbs set takes the new-data path instead. Any exception ends the pass silently,
 * and the views after the failing one are skipped.
 */
using System;
using System.Speech.Recognition;
using System.Threading.Tasks;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;

namespace BelviVo.UI
{
    public partial class CommandManager : IUpdatUi
    {

        public async Task UpdateAfterNew(Selection selection, bool async)
        {
            try
            {
                foreach (XplorerControlWithToolbar xplorer in QvxApp.XplorerManager)
                {
                    await xplorer.UpdateAfterNew(selection);
                }

                await QvxApp.XplorerManager.InfoDialogs.UpdateAfterNew(selection, false);

                foreach (MapControlWithToolbar cwt in QvxApp.MapsManager)
                {
                    await cwt.UpdateAfterNew(selection, false);
                }

                // These calls are not awaited, unlike the views above.
                _moreUpdater.ForEach((f) =>
                {
                    f.UpdateAfterNew(selection, false);
                });

                // This runs only after every view has been notified, so all views see the
                // selection before it is emptied.
                if (selection == Selection)
                {
                    selection.Clear();
                    UpdateCommands(selection, null, SelectionCreator.Internal);
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatschanging)
        {
            try
            {
                // The new-data path also covers clearing the manager's Selection, then the method
                // returns.
                if (selection.IsDbs)
                {
                    await UpdateAfterNew(selection, false);
                    return;
                }

                foreach(MapControlWithToolbar cwt in QvxApp.MapsManager)
                {
                    await cwt.UpdateAfterChange(selection, null, whatschanging);
                }

                // For ActiveCharts changes, explorers are skipped, while maps, info dialogs and
                // extra updaters are still notified.
                if(whatschanging != WhatsChanging.ActiveCharts)
                {
                    foreach (XplorerControlWithToolbar xplo in QvxApp.XplorerManager)
                    {
                        await xplo.UpdateAfterChange(selection, control, whatschanging);
                    }
                }

                await QvxApp.XplorerManager.InfoDialogs.UpdateAfterChange(selection, control, whatschanging);

                _moreUpdater.ForEach((f) =>
                {
                    f.UpdateAfterChange(selection, null, whatschanging);
                });
            }
            catch (Exception)
            {
            }
        }

    }
}
