using System.Linq;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl
    {
        /// <summary>
        /// Selects the row delta rows below (or above) the selected one, staying inside the list.
        /// </summary>
        public void MoveSelectedRow(int delta)
        {
            if (_list?.DataStore == null)
                return;
            int count = _list.DataStore.Count();
            if (count == 0)
                return;
            int row = System.Math.Min(count - 1, System.Math.Max(0, _list.SelectedRow + delta));
            mui(row);
        }
    }
}
