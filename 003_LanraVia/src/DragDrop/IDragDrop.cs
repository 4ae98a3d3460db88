using System.Collections.Generic;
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

        /// <summary>
        /// Takes the database objects of a selection (those of this program's databases and
        /// those of external sources); true when they were moved or copied. A target that holds
        /// no database objects takes none.
        /// </summary>
        Task<bool> DropDbObjectList(IEnumerable<IMarkEx> internalObjects, IEnumerable<IMarkEx> externalObjects, DropAction action) => Task.FromResult(false);
    }
}
