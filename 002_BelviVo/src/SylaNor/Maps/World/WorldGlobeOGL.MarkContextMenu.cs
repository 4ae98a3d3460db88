#if USE_OPENTK

using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Gps;
using BelviVo.Planning;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps.Dashboard;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        /// <summary>
        /// Context menu for mark entity, map or background.
        /// </summary>
        void ShowDrawMenu(LanraVia.Db.IMarkEx mx)
        {
            if (mx is Wj.swt swt)
            {
                DashPopupDelegate r2 = ((IDashPanel)swt.pEh()).PopupFunc;
                if (r2 != null)
                {
                    r2((IMarkEx)null);
                }
                return;
            }

            Selection sel = new Selection(mx);
            Selection selTarget = sel;

            if (sel.IsCalpoint)
            {
                selTarget = new Selection(((CalpointEx)sel.MarkExFirstItem).ParentMap);
            }
            QvxApp.CommandManager.M2K(selTarget, null, SelectionCreator.V);

            ContextMenuEx menu = new ContextMenuEx();

            // Info
            menu.Items.Add(QvxApp.CommandManager.InfoCommand.CreateMenuItem());

            menu.Items.Add(QvxApp.CommandManager.SaveNewCommand.CreateMenuItem());

            // Show in Xplorer
            menu.Items.Add(QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem());

            if (!sel.IsTrackpointOrRouteWp)
            {
                menu.Items.Add(new SeparatorMenuItem());

                // Show in Map
                menu.Items.Add(QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem());

                // Remove from Map
                if (zLj(mx))
                {
                    menu.Items.Add(QvxApp.CommandManager.RemoveFromMapCommand.CreateMenuItem());
                }
            }

            // GoTo
            if (sel.CanNavigate)
            {
                menu.Items.Add(new SeparatorMenuItem());
                menu.Items.Add(QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem());
            }

            // Delete
            if (sel.CanDelete)
            {
                menu.Items.Add(new SeparatorMenuItem());

                Eto.Forms.MenuItem item = QvxApp.CommandManager.DeleteCommand.CreateMenuItem();
                item.Enabled = true;
                menu.Items.Add(item);

                // Rename
                menu.Items.Add(QvxApp.CommandManager.RenameCommand, 0);
            }

            if (sel.CanExportSend)
            {
                menu.Items.Add(new SeparatorMenuItem());

                menu.Items.Add(QvxApp.CommandManager.PrintListCommand.CreateMenuItem());
                menu.Items.Add(QvxApp.CommandManager.ExportCommand.CreateMenuItem());
                menu.Items.Add(QvxApp.CommandManager.SendCommand.CreateMenuItem());
            }

            menu.Items.Add(new SeparatorMenuItem());

            // Open a further map
            menu.Items.Add(QvxApp.MapsManager.OpenOtherMapCommand.CreateMenuItem());

            if (sel.IsSingleMap && GeoCursor.IsOk)
            {
                menu.Items.Add(new SeparatorMenuItem());
                SLo(menu.Items);
            }

            menu.Items.Add(new SeparatorMenuItem());

            // Draw way on background map
            if (DrawInMap.Yvv(sel, GeoMouse, out Eto.Forms.MenuItem itemInMenu))
            {
                menu.Items.Add(itemInMenu);
            }

            Waypoint wp = (Waypoint)GeoMouse.ToWp(LanraVia.Localization.AppResources.MapPageTitle + Wj.SJ0.Q903(902));

            bool handled;
            if (sel.IsSingleMap)
            {
                handled = DrawInMap.yva(menu.Items, wp, false, true);
            }
            else
            {
                handled = DrawInMap.yva(menu.Items, (IMark)sel.MarkFirstItem, false, true);
            }

            // Some special commands for tour planner item
            if (!handled && sel.CanNavigate)
            {
                IMark map = selTarget.IsIMarkPoints ? (IMark)selTarget.MarkFirstItem : wp;
                TourPlanning.nge(menu.Items, map, ReportProgress);
            }

            menu.ShowItems(null);
        }
    }
}

#endif //USE_OPENTK
