using System.Threading.Tasks;

namespace BelviVo.UI
{
    public partial class UndoManager
    {
        /// <summary>
        /// Undoes the newest change, as the undo command does; without one nothing happens.
        /// </summary>
        public Task Undo(object sender, object area)
        {
            if (CanUndo)
                UndoCommand.Execute();
            return Task.CompletedTask;
        }
    }
}
