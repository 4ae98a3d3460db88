/*
 * Refuses all drag and drop: no inserts, no drops of selections or files, and the drop handlers
 * complete at once.
 */
using LanraVia.Db;
using LanraVia.DragDrop;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        bool IDragDrop.AllowInsert => false;

        DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx target, DropAction action) => DropAction.None;

        Task IDragDrop.DropSelection(Selection selection, IMarkEx target, DropAction action, int index) => Task.CompletedTask;

        DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx target) => DropAction.None;

        Task IDragDrop.DropFiles(string[] files, IMarkEx target) => Task.CompletedTask;
    }
}
