/*
 * Rebuilds the whole tree store from scratch: one root per map control in the manager. Each root
 * holds an internal-category node followed by the nodes from the eight datatype passes, sorted by
 * SortName. The new store replaces the grid's data, and a change in the total item count marks the
 * project dirty.
 */
using Eto;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Xplorer;
using System;
using System.Linq;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        void RebuildTree()
        {
            var store = new TreeGridItemCollection();
            _internal = Wj.SJ0.Q903(142072);
            // Item count before the rebuild. For example, 12 before and 13 after sets Dirty, while
            // the same count with different items does not.
            int counttreeviewitems = PresenterExtensions.GetAllItems(_tree).Count();

            foreach (var mapcontrol in _mapsManager)
            {
                var rootnode = GetTreeNode(new FolderEx(new FolderItem() { Name = mapcontrol.Title }, QvxApp.DatabaseFactory), mapcontrol, null);
                store.Add(rootnode);

                // This node's checkbox is hidden; it collects internal marks from every datatype
                // pass of this map.
                var internalcategory = new Categorie() { Datatype = EnumsConsts.eDatatypes.Research, Name = _internal, Flags = int.MinValue };
                var internalnode = GetTreeNode(new CatEx(internalcategory, null), mapcontrol, null);
                internalnode.CheckBoxVisible = false;
                rootnode.Children.Add(internalnode);

                AddDatatypeNodes(EnumsConsts.eDatatypes.Maps, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Tracks, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Routes, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Waypoints, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Photos, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Internals, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.SharedLocations, mapcontrol, rootnode, internalnode);
                AddDatatypeNodes(EnumsConsts.eDatatypes.Uncategorized, mapcontrol, rootnode, internalnode);

                ((ExtendedObservableCollection<ITreeGridItem>)rootnode.Children).Sort((x, y) => String.Compare((x as PmTreeGridItem).SortName, (y as PmTreeGridItem).SortName, StringComparison.CurrentCultureIgnoreCase));
                // The children were just sorted by SortName, ignoring case in the current culture;
                // each root is expanded.
                rootnode.Expanded = true;
            }

            // Commands are refreshed only when the panel has focus.
            if (this.HasFocus) QvxApp.CommandManager.UpdateCommands(null, this, SelectionCreator.TreeStandardPoints);

            try
            {
                // If assigning the store throws, the exception is swallowed and the count check
                // below still runs.
                _tree.DataStore = store;
            }
            catch (Exception) { }

            if (PresenterExtensions.GetAllItems(_tree).Count() != counttreeviewitems) Dirty = true;
        }
    }
}
