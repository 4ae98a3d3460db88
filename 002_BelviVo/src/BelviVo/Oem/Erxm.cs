/*
 * Holds one fixed set of application settings behind read-only properties, most backed by readonly
 * fields and exposed through the g77 contract. Several text values are fetched by integer id from
 * SJ0.Q903, either directly or through the static GetString helper, whose object result callers
 * cast to string. Routing profiles and the trial version are built anew on every read. A static
 * instance field is shared with HasNoInstance and GetInstance.
 */
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.DefaultDbs;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using static LanraVia.Packages.QvFiles;
using LanraVia.Search;
using LanraVia.User;
using Wj;

namespace BelviVo.Oem
{
    public class Erxm : g77
    {
        private readonly SjY none;
        private readonly List<SjY> allQvxVersions;
        private readonly string trialKey;
        private readonly string[] shopProductIds;
        private readonly string updateXml;
        private readonly string updateTxt;
        private readonly string wikiBase;
        private readonly string homepage;
        private readonly bool allowDemo;
        private readonly bool fullAccountDialog;
        private readonly bool showControlsNotAllowed;
        private readonly string icon;
        private readonly string rootFolder;
        private readonly string appName;
        private readonly string shopName;
        private readonly string shopRenewalCoupon;
        private readonly string impressum;
        private readonly List<DbType> standardDbs;
        private readonly int maxCountDbs;
        private readonly SearchParameter defaultSearchParameter;
        public SjY None => none;
        public List<SjY> AllQvxVersions => allQvxVersions;
        /// <summary>
        /// Each read constructs a new wjg, so two reads never return the same object.
        /// </summary>
        public SjY TrialVersion => new wjg();
        public string TrialKey => trialKey;
        /// <summary>
        /// The argument goes through CreateServer to wF.Y9, and the object result is cast to
        /// Server; a result of any other type throws InvalidCastException here.
        /// </summary>
        public Server P1hM(Authentification authentification)
        {
            return (Server)CreateServer(authentification);
        }
        public string[] ShopProductIds => shopProductIds;
        public string UpdateXml => updateXml;
        public string UpdateTxt => updateTxt;
        public string WikiBase => wikiBase;
        public string Homepage => homepage;
        public bool AllowDemo => allowDemo;
        public bool FullAccountDialog => fullAccountDialog;
        public bool ShowControlsNotAllowed => showControlsNotAllowed;
        public string Icon => icon;
        public string RootFolder => rootFolder;
        public string AppName => appName;
        public string ShopName => shopName;
        public string q1hR(string value)
        {
            return (string)GetString(159274);
        }
        /// <summary>
        /// Evaluated on every read: the AppResources format string is filled with ShopName as
        /// argument {0}.
        /// </summary>
        public string ShopWelcome => string.Format((string)GetWelcomeFormat(), (object)ShopName);
        public string ShopRenewalCoupon => shopRenewalCoupon;
        public string Impressum => impressum;
        public List<DbType> StandardDbs => standardDbs;
        public int MaxCountDbs => maxCountDbs;
        /// <summary>
        /// All arguments pass unchanged to Galtevio.MapDefaults.Setup, which is what assigns the
        /// out message.
        /// </summary>
        public void v1hO(ViewModel viewModel, bool flag, out string message)
        {
            Galtevio.MapDefaults.Setup(viewModel, flag, out message);
        }

        /// <summary>
        /// Each read returns a fresh one-element list, so a caller that edits it does not change
        /// what later reads return.
        /// </summary>
        public List<Profile> RoutingProfiles => new List<Profile>() { new Profile(OptionFlags.OL22522) };
        public List<Profile> RoutingProfilesNoSubscription => new List<Profile>() { new Profile(OptionFlags.OL42221) };
        public Profile DefaultRoutingProfile => new Profile(OptionFlags.OL21167);
        public string GetTourenPortalUser => (string)GetString(159384);
        public SearchParameter DefaultSearchParameter => defaultSearchParameter;
        public string InstallDownloadPath => (string)GetString(159456);
        public string InstallerMac => SJ0.Q903(159552);
        public string InstallerWin => (string)GetString(159596);
        public string PrivacyLink => SJ0.Q903(159636);
        public List<IMarkEx> Maps => maps;
        public List<DjW> AllPreviousSetups => allPreviousSetups;
        private readonly List<IMarkEx> maps;
        private readonly List<DjW> allPreviousSetups;
        /// <summary>
        /// Shared by HasNoInstance and GetInstance; while it is null, GetInstance returns null and
        /// HasNoInstance returns true.
        /// </summary>
        internal static Erxm instance;
        public void E1hJ(MenuItemCollection items)
        {
        }

        /// <summary>
        /// Returns object, so each caller casts the lookup result to string itself.
        /// </summary>
        internal static object GetString(int id)
        {
            return SJ0.Q903(id);
        }

        internal static bool HasNoInstance()
        {
            return instance == null;
        }

        internal static Erxm GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The untyped wF.Y9 result is returned as is; P1hM applies the Server cast.
        /// </summary>
        internal static object CreateServer(object value)
        {
            return wF.Y9(value);
        }

        internal static object GetWelcomeFormat()
        {
            return AppResources.AccountWelcomeNoDemoNoMaps;
        }
    }
}
