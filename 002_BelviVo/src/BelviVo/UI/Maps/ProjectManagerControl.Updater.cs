using LanraVia.Db;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl : IMessageListener
    {
        /// <summary>
        /// The project tree follows the projects, not the selection made elsewhere.
        /// </summary>
        public void UpdateSelection(Selection selection)
        {
        }
    }
}
