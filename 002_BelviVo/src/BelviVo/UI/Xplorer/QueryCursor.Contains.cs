using System.Linq;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
  public partial class QueryCursor
  {
    /// <summary>
    /// True when a row of the cursor shows one of the selection's marks.
    /// </summary>
    public bool RDU(Selection selection)
    {
      return selection != null && selection.Any(m => m?.Mark != null && GetIndexOf(m.Mark.Id) >= 0);
    }

    /// <summary>
    /// The cached row that shows the mark; null when no loaded row shows it.
    /// </summary>
    public ListPresenterGridItem GetItem(IMarkEx markex)
    {
      int index = markex?.Mark == null ? -1 : GetIndexOf(markex.Mark.Id);
      return index < 0 ? null : this[index] as ListPresenterGridItem;
    }
  }
}
