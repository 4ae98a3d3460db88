using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// Something that keeps its views up to date after data was added or changed, or the
    /// selection was changed elsewhere.
    /// </summary>
    public interface CommandBase
    {
        Task UpdateAfterNew(Selection selection, bool selectionisparentofnewdata);

        Task UpdateAfterChange(Selection selection, Eto.Forms.Control control, WhatsChanging whatschanging);

        void UpdateSelection(Selection selection);
    }
}
