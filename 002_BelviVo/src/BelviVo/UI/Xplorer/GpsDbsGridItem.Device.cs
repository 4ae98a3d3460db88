using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class GpsDbsGridItem
    {
        /// <summary>
        /// The node of a device that holds databases of its own.
        /// </summary>
        public GpsDbsGridItem(GpsDevice device) : base(DbHelper.NewMarkEx(device, null, null, null))
        {
            _device = device;
        }
    }
}
