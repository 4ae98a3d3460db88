using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using static LanraVia.Db.DefaultDbs;

namespace Wj
{
    /// <summary>
    /// The configuration of one branded edition (OEM): names, links, limits and defaults.
    /// </summary>
    public interface g77
    {
        SjY None { get; }
        List<SjY> AllQvxVersions { get; }
        string UpdateXml { get; }
        string UpdateTxt { get; }
        string WikiBase { get; }
        bool AllowDemo { get; }
        bool ShowControlsNotAllowed { get; }
        string RootFolder { get; }
        string AppName { get; }
        string ShopName { get; }
        string ShopRenewalCoupon { get; }
        string Impressum { get; }
        List<DbType> StandardDbs { get; }
        int MaxCountDbs { get; }
        List<Profile> RoutingProfiles { get; }
        List<Profile> RoutingProfilesNoSubscription { get; }
        Profile DefaultRoutingProfile { get; }
        string GetTourenPortalUser { get; }
        SearchParameter DefaultSearchParameter { get; }
        string InstallDownloadPath { get; }
        string InstallerWin { get; }
        List<DjW> AllPreviousSetups { get; }

        /// <summary>
        /// The shop link for an article number.
        /// </summary>
        string q1hR(string articleNo);

        /// <summary>
        /// Adds the edition's default profiles to a new or opened database.
        /// </summary>
        void v1hO(ViewModel viewModel, bool isNew, out string what);

        /// <summary>
        /// Adds the edition's own entries to the main menu.
        /// </summary>
        void E1hJ(MenuItemCollection items);
    }
}
