using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.Oem
{
    /// <summary>
    /// The OEM configuration members under the names its callers use.
    /// </summary>
    partial class Dorvafen
    {
        public string q1hR(string articleNo) => ShopUrl(articleNo);

        public void v1hO(ViewModel viewModel, bool isNew, out string what) => EditDefaultProfiles(viewModel, isNew, out what);

        public void E1hJ(MenuItemCollection items) => EditMainMenuItems(items);
    }
}
