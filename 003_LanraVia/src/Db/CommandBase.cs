using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// Something that keeps views up to date with the records: it is told of new records, of
    /// changes and of a new selection. The defaults do nothing.
    /// </summary>
    public class CommandBase
    {
        public virtual Task UpdateAfterNew(Selection a_selection, bool a_selectionIsParentOfNewData)
        {
            return Task.CompletedTask;
        }

        public virtual Task UpdateAfterChange(Selection a_selection, Eto.Forms.Control a_control, WhatsChanging a_whatsChanging)
        {
            return Task.CompletedTask;
        }

        public virtual void UpdateSelection(Selection a_selection)
        {
        }
    }
}
