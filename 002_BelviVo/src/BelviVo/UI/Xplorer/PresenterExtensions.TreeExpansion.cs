//-------------------------------------------------------------------------------------------
// ACHTUNG: ab hier ausschliesslich bedeutungsschwangere ERX-Erweiterungen
//-------------------------------------------------------------------------------------------
using Eto.Forms;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {
        /// <summary>
        /// Searches a presenter tree from startitem for the item whose UID equals uid, descending
        /// only into branches whose UID contains it, and returns that item or null. A collapsed
        /// node on the way is expanded so its children can be searched, unless only_expanded_node
        /// is set. A node expanded here stays open only when the target lies beneath it; otherwise
        /// its Expanded flag is reset.
        /// </summary>
        public static async Task<ListPresenterItem> EnsureTreeItemExpanded(ListPresenterItem startitem, UID uid, bool only_expanded_node, ListPresenter parent)
        {
            bool expandedHere = false;

            if (uid.IsEqual(startitem.Uid)) return startitem;

            // Prunes the search, so a subtree that cannot contain uid is never expanded.
            if (!uid.IsChildOf(startitem.Uid)) return null;

            bool collapseAfterSearch = false;

            if (startitem.Expanded == false)
            {
                if (only_expanded_node) return null;

                await (startitem as ListPresenterTreeItem).ExpandAsync();
                startitem.Expanded = true;
                expandedHere = true;
                collapseAfterSearch = true;
            }

            foreach (var childToSearch in startitem.Children)
            {
                var founditem = await EnsureTreeItemExpanded(childToSearch as ListPresenterItem, uid, only_expanded_node, parent);
                if (founditem != null)
                {
                    // This runs as the recursion unwinds, so each node that this search opened on
                    // the path to the found item is shown expanded without taking focus.
                    if (expandedHere)
                        EtoHelper.ExpandNoFocus(parent, startitem, true);
                    return founditem;
                }
            }

            // A node opened only for this search that held no match is marked collapsed again.
            if (collapseAfterSearch)
                startitem.Expanded = false;

            return null;
        }

        public enum ColumnSortOrder
        {
            None = 0,
            Ascending = 1,
            Descending = 2,
        }
    }
}
