using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.DragDrop
{
    public interface IDragDrop
    {
        bool AllowInsert { get; }

        DropAction DropAllowSelection(Selection selection, IMarkEx current, DropAction action);

        Task DropSelection(Selection selection, IMarkEx current, DropAction action, int index);

        DropAction DropAllowFiles(string[] filelist, IMarkEx current);

        Task DropFiles(string[] filelist, IMarkEx current);
    }
}
