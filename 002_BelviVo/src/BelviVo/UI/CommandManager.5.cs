/*
 * Funnels edit notifications into one update path: the OkAsync overloads and the speed methods
 * wrap their object in a Selection and call UpdateAfterChange with a WhatsChanging kind.
 * UpdateAfterChange, UpdateAfterDelete and NewUpWrite all go through WriteRun, which loads the
 * selection's items and then, on the main thread, hands a Selection of the loaded items to
 * RunUpdate together with the IUpdateAfter call to make. UpdateAfterChangeSelection takes a
 * separate route through MainV.instance.ifp and the current DataLayerSelected selection.
 */
using System;
using System.Windows.Input;

using SkiaSharp;
using Eto.Forms;
using Eto.Drawing;

using LanraVia.Db;
using LanraVia.Map;
using System.Threading.Tasks;

namespace BelviVo.UI
{
    public partial class CommandManager : IUpdateAfter
    {

        /// <summary>
        /// Uses no control and WhatsChanging.Changed.
        /// </summary>
        async public Task OkAsync(IMarkEx markex)
        {
            await UpdateAfterChange(new Selection(markex), null, WhatsChanging.Changed);
        }


        async public Task OkAsync(Control uic, IMarkEx markex, LanraVia.Db.WhatsChanging wc)
        {
            await UpdateAfterChange(new Selection(markex), uic, wc);
        }

        public Task ClearPointSpeeds()  // de skall alltid finnas kvar i databasen, även om hastigheten är null, då måste det uppdateras i databasen med null
        {
            var sql = PetaPoco.Sql.Builder
                .Append("UPDATE routepoint SET speed = NULL, speedcalc = NULL");

            return null;
        }


        LanraVia.Db.Flag curflag;


        public Task UpdateAfterDelete(Selection selection)
        {
            // The delete notice goes through the same load-and-main-thread path as a change.
            return WriteRun(selection, x =>
            {
                x.UpdateAfterDelete(selection);
            });
        }


        public async Task OkAsync(Selection selection, Control uic, WhatsChanging whatschanging)
        { 
            await UpdateAfterChange(selection, uic, whatschanging);
        }


        /// <summary>
        /// selectionisparentofnewdata is passed unchanged to UpdateAfterNew, telling it whether the
        /// selection is the parent of the new data.
        /// </summary>
        public Task NewUpWrite(Selection selection, bool selectionisparentofnewdata)   /// om datat är inlagt i en parent selection
        {
            return WriteRun(selection, x =>
            {
                x.UpdateAfterNew(selection, selectionisparentofnewdata);
            });
        }

        /// <summary>
        /// Reloads the table changes and redraws the data graphics before notifying, so the notice
        /// comes after the reload.
        /// </summary>
        async Task RunTest(Selection selection, WhatsChanging whatschanging)
        {
            await GlobalDb.ReloadTableChanges(true, false);
            GlobalDb.ifup.UpdateDataGraphics();

            await UpdateAfterChange(selection, null, whatschanging);
        }


        async public Task BasicRemake()
        {
            // Looks up the route of the current map by its Nam; when none is found, nothing is
            // updated.
            var routex = await RouteExManager.BlockingGetByRouteId(RouteMap.Current.Nam);
            if (routex != null)
            {
                await OkAsync(new Selection(routex), null, WhatsChanging.Changed);
            }
        }

        /// <summary>
        /// RunUpdate is scheduled with ControlManager.DoOnMainThread and gets a Selection built
        /// from the loaded x.items, while upa still sees the caller's original selection through
        /// its closure.
        /// </summary>
        Task WriteRun(Selection selection, Action<IUpdateAfter> upa)
        {
            return selection.items.nn().QvxLoadAndUpdateControls((x) =>
            {
                ControlManager.DoOnMainThread(() =>
                {
                    return RunUpdate(new Selection(x.items), dz =>
                    {
                        upa(dz);
                    });
                });
            });
        }
        /// <summary>
        /// Each target gets the original selection with a null control, whatever uic is.
        /// </summary>
        public Task UpdateAfterChange(Selection selection, Control uic, WhatsChanging whatschanging)
        {
            return WriteRun(selection, x =>
            {
                x.UpdateAfterChange(selection, null, whatschanging);
            });
        }


        /// <summary>
        /// Reports the route as Appended rather than Changed.
        /// </summary>
        public async Task OkMakeFastestAsync(RouteEx routex)
        {
            await UpdateAfterChange(new Selection(routex), null, WhatsChanging.Appended);
        }

        public Task UpdateAfterChangeSelection()
        {
            // Loads MainV.instance.ifp instead of a given selection and, unlike WriteRun, calls
            // RunUpdate without DoOnMainThread; targets receive the current DataLayerSelected
            // selection as Replaced.
            return MainV.instance.ifp.QvxLoadAndUpdateControls(x =>
            {
                return RunUpdate(new Selection(x.items), dz =>
                {
                    dz.UpdateAfterChange(new Selection(DataLayerSelected.instance.Selected), null, WhatsChanging.Replaced);
                });
            });
        }

        async public Task UpdateNoMarkSelected()
        {
            await MainLayer.instance.NoMarkSelected(true, false);
        }

        /// <summary>
        /// Sends the same Appended notice as OkMakeFastestAsync, but for a single mark.
        /// </summary>
        public async Task OkCalcSpeedAsync(IMarkEx markex)
        {
            await UpdateAfterChange(new Selection(markex), null, WhatsChanging.Appended);
        }
    }
}
