using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl
    {
        /// <summary>
        /// Details of a selection outside any explorer or dialog, for an editor built around them.
        /// </summary>
        public DetailsControl(Selection selection) : this(null, null, null)
        {
            _selection = selection;
        }
    }
}
