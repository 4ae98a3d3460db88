/*
 * Returns the cached tree node for a mark and map, creating it on first use.
 */
using LanraVia.Db;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        PmTreeGridItem GetTreeNode(IMarkEx markex, MapControlWithToolbar mapcontrol, PmTreeGridItem parentnode = null)
        {
            // Key is name plus map id, plus the datatype for categories, so two maps or two
            // datatypes with the same name stay separate.
            var name = markex.Mark.Name + Wj.SJ0.Q903(472) + mapcontrol.UniqueId;
            if (markex is CatEx) name = name + Wj.SJ0.Q903(472) + (markex.Mark as Categorie).Datatype;

            if (!_treenodeCache.ContainsKey(name)) _treenodeCache.Add(name, new PmTreeGridItem(markex) { Expanded = name != _internal, MapcontrolId = mapcontrol.UniqueId });
            var g = _treenodeCache[name];
            // Children are kept only if the node is already under parentnode, so AddDatatypeNodes
            // can keep filling a database node it meets again.
            if (parentnode == null || !parentnode.Children.Contains(g)) g.Children.Clear();
            return g;
        }
    }
}
