using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;

namespace BelviVo.Packages
{
	public partial class DownloadControl : TableLayout, IPresenterExtra
	{
		/// <summary>
		/// Selects the purchases entry as download server and refreshes
		/// </summary>
		static async Task ShowMyPurchases()
		{
			App_Settings_QvDownloadServerName = AppResources.QvShopMyPurchases;
			Download();
		}

		/// <summary>
		/// Remembers the chosen server and asks it for its contents
		/// </summary>
		async void SelectServer(LanraVia.Packages.QvFiles.Server value)
		{
			// Runs before the null check, so it also happens when no server is chosen.
			Clear();
			if (value == null)
				return;

			// The name is stored before the request, so the choice is remembered even if the
			// request fails.
			App_Settings_QvDownloadServerName = value.Name;
			await ReloadFiles(value);
		}
	}
}
