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
  }
}
