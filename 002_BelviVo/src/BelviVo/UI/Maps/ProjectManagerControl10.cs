/*
 * Switches tree rebuilds off and on, and reloads the grid's current data without rebuilding it.
 */
namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        #region freez

        public void SetSuspended(bool a)
        {
            // Setting the same value again does nothing, so clearing twice rebuilds only once.
            if (a == _suspended) return;
            _suspended = a;
            if (!_suspended) RequestRebuildTree();
        }

        #endregion

        internal void p82()
        {
            _tree?.ReloadData();
        }
    }

}
