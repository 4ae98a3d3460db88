using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class GpsDeviceList
    {
        /// <summary>
        /// The tree node listing the connected devices of ownerTree.
        /// </summary>
        public GpsDeviceList(GpsDeviceListItem item, ListPresenter ownerTree) : base(DbHelper.NewMarkEx(item, null, null, null))
        {
            _ownerTree = ownerTree;
        }
    }
}
