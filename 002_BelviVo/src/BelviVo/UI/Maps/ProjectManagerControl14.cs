/*
 * Reacts to app-wide change notifications. Deletes and ReloadTree requests rebuild the tree,
 * project changes can replace CurrentProject, and other changes either re-mark existing rows or
 * rebuild.
 */
using LanraVia.Db;
using BelviVo.UI.Xplorer;
using System.Linq;
using System.Threading.Tasks;
using Control = Eto.Forms.Control;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        public async Task UpdateAfterDelete(Selection selection)
        {
            RequestRebuildTree();
        }

        public async Task UpdateAfterChange(Selection selection, Control sourceOfChange, WhatsChanging whatschanging)
        {
            if (whatschanging == WhatsChanging.ReloadTree)
            {
                RequestRebuildTree();
                return;
            }
            if (selection.IsProjects)
            {
                // CurrentProject is replaced only when it is among the changed projects.
                if (selection.Find(s => s.IsSame(CurrentProject)) != null) CurrentProject = selection.MarkExFirstItem as ProjectEx;
                return;
            }
            // Basic database marks, and anything in datatype mode, are re-marked in place; other
            // changes rebuild the whole tree.
            if (selection.IsBasicDatabaseMark || QvxApp.Settings.Maps.PMTreemodeDatatype)
            {
                await _tree.MarkItems(selection);
                // The category children of POI-source rows are pointed at the updated markex.
                foreach (var markex in selection.Where(s => s.IsPoiSource()))
                {
                    var listitem = _tree.FindItem(markex, false)?.Result;
                    if (listitem == null) continue;
                    foreach (var child in listitem.Children)
                        ((ListPresenterItem)child).MarkEx = markex;
                }
            }
            else RequestRebuildTree();
        }

        public async Task UpdateAfterNew(Selection selection, bool fromInfoDialog) => await UpdateAfterChange(selection, null, WhatsChanging.Change);
    }
}
