using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class GpsMarksGridItem
    {
        /// <summary>
        /// The node of a device whose marks are read from it when the node is opened.
        /// </summary>
        public GpsMarksGridItem(GpsDevice device) : base(DbHelper.NewMarkEx(device, null, null, null))
        {
            _device = device;
        }
    }
}
