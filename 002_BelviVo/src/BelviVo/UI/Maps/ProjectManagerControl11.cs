/*
 * Fills one map's subtree for one datatype, and sends rebuild requests to the UI thread. The
 * loaded marks are filtered by datatype and then grouped either under one node for the datatype
 * (PMTreemodeDatatype on) or under one node per database name. Internal marks go to the map's
 * shared internal node only when StandardMaps.InternalIncludePm accepts them. Maps that are POI
 * sources get one child per category.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using SylaNor.Maps;
using System;
using System.Linq;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        internal void RequestRebuildTree()
        {
            // While suspended, requests are dropped rather than queued; SetSuspended issues one
            // rebuild when it resumes.
            if (_suspended) return;
            Application.Instance.Invoke(RebuildTree);
        }

        void AddDatatypeNodes(EnumsConsts.eDatatypes datatype, MapControlWithToolbar mapcontrol, PmTreeGridItem parentnode, PmTreeGridItem internalnode)
        {
            // A null category list adds nothing, and categories flagged IsQVWP are skipped.
            void addpoicategories(PmTreeGridItem node, IMarkEx markex)
            {
                if (!markex.IsPoiSource()) return;
                var categories = (markex as MapEx).PoiSource.PoiCategories;
                if (categories == null) return;
                foreach (var category in categories)
                {
                    if (category.IsQVWP) continue;
                    node.Children.Add(new PmCatTreeGridItem(markex, category) { MapcontrolId = mapcontrol.UniqueId });
                }
            }

            void addsubnodes(PmTreeGridItem node, IMarkEx markex)
            {
                var n = new PmTreeGridItem(markex) { MapcontrolId = mapcontrol.UniqueId };
                if (StandardMaps.IsInternal(markex.Mark))
                {
                    if (StandardMaps.InternalIncludePm(markex.Mark)) internalnode.Children.Add(n);
                    return;
                }
                node.Children.Add(n);
                addpoicategories(n, markex);
            }

            // Any exception ends this datatype's pass silently and keeps the nodes already added.
            try
            {
                var gg = mapcontrol.GetLoadedMarks(datatype);
                // Waypoints exclude shared locations and Id 0; marks with Id 0 are listed under
                // Internals instead, and shared locations under SharedLocations.
                if (datatype == EnumsConsts.eDatatypes.Waypoints) gg = gg.Where(s => s.Mark is Waypoint w && !w.IsSharedLocation && w.Id != 0).ToList();
                else if (datatype == EnumsConsts.eDatatypes.Photos) gg = gg.Where(s => s.Mark is Photo).ToList();
                else if (datatype == EnumsConsts.eDatatypes.Internals) gg = gg.Where(s => s.Mark.Id == 0).ToList();
                else if (datatype == EnumsConsts.eDatatypes.SharedLocations) gg = gg.Where(s => s.Mark is Waypoint w && w.IsSharedLocation).ToList();

                if (gg.Count <= 0) return;

                if (QvxApp.Settings.Maps.PMTreemodeDatatype)
                {
                    var a1 = new Categorie() { Datatype = datatype, Name = DbHelper.DatatypesToString(datatype) };
                    // A null parentnode clears the cached node's children, so the datatype node is
                    // refilled fresh on every rebuild.
                    var k = GetTreeNode(new CatEx(a1, null), mapcontrol, null);
                    foreach (var markex in gg.OrderBy(s => s.Mark.Layer).ToList())
                        addsubnodes(k, markex);
                    // If every mark went to the internal node, the empty datatype node is left
                    // out.
                    if (k.Children.Count > 0) parentnode.Children.Add(k);
                }
                else
                {
                    string currentdatabase = string.Empty;
                    PmTreeGridItem dbnode = null;
                    // A new dbnode is fetched whenever the name differs from the previous mark's.
                    // With the order A, B, A, the third mark gets A's cached node; because it is
                    // already under parentnode its children are kept and it is not added twice.
                    foreach (var markex in gg.OrderBy(s => UID.Create(s).ToString()))
                    {
                        var n = new PmTreeGridItem(markex) { MapcontrolId = mapcontrol.UniqueId };
                        if (StandardMaps.IsInternal(markex.Mark))
                        {
                            if (StandardMaps.InternalIncludePm(markex.Mark)) internalnode.Children.Add(n);
                            continue;
                        }

                        // Marks without a Viewmodel are grouped by their Source plus a new-item
                        // label, under datatype All.
                        var dbname = markex.Viewmodel == null ? markex.Mark.Source + Wj.SJ0.Q903(10682) + AppResources.AppBarNewText + Wj.SJ0.Q903(10690) : DbHelper.GetDatabaseName(markex, false);
                        var dbtype = markex.Viewmodel == null ? EnumsConsts.eDatatypes.All : markex.Datatype;
                        if (dbname != currentdatabase)
                        {
                            dbnode = GetTreeNode(new CatEx(new Categorie() { Datatype = dbtype, Name = dbname }, null), mapcontrol, parentnode);
                            currentdatabase = dbname;
                            if (!parentnode.Children.Contains(dbnode)) parentnode.Children.Add(dbnode);
                        }
                        dbnode.Children.Add(n);
                        addpoicategories(n, markex);
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
