using System.Collections.Generic;

namespace Wj
{
    /// <summary>
    /// The OEM configuration of the program (implemented by Erxm): names, shop, installer and
    /// the edition that applies without a licence.
    /// </summary>
    public interface g77
    {
        SjY None { get; }

        bool ShowControlsNotAllowed { get; }

        string AppName { get; }

        string ShopName { get; }

        string ShopRenewalCoupon { get; }

        string InstallDownloadPath { get; }

        string InstallerWin { get; }

        List<DjW> AllPreviousSetups { get; }

        /// <summary>
        /// The shop address for the given target page.
        /// </summary>
        string q1hR(string value);
    }
}
