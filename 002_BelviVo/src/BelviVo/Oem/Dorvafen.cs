/*
 * Supplies the fixed settings for one branded edition of the app through a partial g77 class.
 * These cover update and help locations, names, standard database types, routing profiles, earlier
 * installers, a map layer list and extra main-menu entries. Most members are constant properties
 * or expression bodies that build a new object on every read. Maps is the exception: it is built
 * once and cached. The constructor registers routing service keys, and EditMainMenuItems adds a
 * Tools menu and an update menu whose button downloads a text and shows it.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.User;
using static LanraVia.Db.DefaultDbs;
using LanraVia.Search;
using static LanraVia.Packages.QvFiles;
using LanraVia.Navi.Profiles;
using LanraVia.Navi;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Map;
using UsLocation = UsLib.Location;
using Wj;
using eWhat = Wj.Qjd;

namespace BelviVo.Oem
{
    partial class Dorvafen : g77
    {
        /// <summary>
        /// Every new instance re-registers both routing keys, so creating a second Dorvafen applies
        /// the same settings again.
        /// </summary>
        public Dorvafen()
        {
            // AppName is an auto-property initializer, and those run before the constructor body,
            // so it already holds its value when passed here.
            NaviGraphhopper.SetApiKey(NaviGraphhopper.eApiKey.Custom, true, AppName);
            NaviBing.SetApiKey("", true);
        }

        public string UpdateXml { get; } = @"https://www.navi-vendor.example/x2573y5102_update/app/GalsaNix/GalsaNix_update.xml";

        public string UpdateTxt { get; } = @"https://www.navi-vendor.example/x2573y5102_update/app/GalsaNix/GalsaNix_update.txt";

        /// <summary>
        /// None is created once per Dorvafen instance, and AllQvxVersions holds two further
        /// instances built the same way.
        /// </summary>
        public SjY None { get; } = new gjz();
        /// <summary>
        /// Each instance gets its own list holding two entries, separate from the None instance.
        /// </summary>
        public List<SjY> AllQvxVersions { get; } = new List<SjY> { new Wjx(), new bjV() };

        public string WikiBase { get; } = "https://www.navi-vendor.example/x4299/?id=";

        public string Homepage { get; } = "https://www.navi-vendor.example/-_Gps/-_Garmin/DORVAFEN_Garmin_GPS_Navigationssystem.htm";

        public bool AllowDemo { get; } = false;

        public bool FullAccountDialog { get; } = false;
        public bool ShowControlsNotAllowed { get; } = false;
        public string Icon { get; } = "GalsaNix.App.ico";
        public string RootFolder { get; } = "quatazo/DORVAFEN";
        public string AppName { get; } = "DORVAFEN Navi";
        public string ShopName { get; } = "DORVAFEN Navi";
        /// <summary>
        /// The productId argument is not used, and an empty string is returned for every id.
        /// </summary>
        public string ShopUrl(string productId) => "";
        /// <summary>
        /// Evaluated on each read, so the welcome text uses the resource strings current at that
        /// moment and inserts ShopName into the format placeholder.
        /// </summary>
        public string ShopWelcome => string.Format(AppResources.AccountWelcomeNoDemoNoMaps,ShopName);

        public string ShopRenewalCoupon { get; } = "Geht derzeit noch nicht";
        public string Impressum { get; } = "https://www.navi-vendor.example/x4169?id=e8c682c186616a123fed1af796ff9f03";

        public List<DbType> StandardDbs { get; } = new List<DbType> { DbType.DTMs, DbType.WpdMaps };

        public int MaxCountDbs { get; } = 3;

        /// <summary>
        /// Passes straight through to Galtevio.MapDefaults.Setup, which assigns the out value what.
        /// </summary>
        public void EditDefaultProfiles(ViewModel vm, bool isRouting, out string what)
        {
            Galtevio.MapDefaults.Setup(vm, isRouting, out what);
        }

        /// <summary>
        /// Delegates entirely to wF.Y9 with the given authentification.
        /// </summary>
        public Server GetDefaultVectorTileServer(Authentification auth)
        {
            return Wj.wF.Y9(auth);
        }

        /// <summary>
        /// Expression bodies here and below create a fresh list or Profile per read, so a caller
        /// that changes the result does not affect later reads.
        /// </summary>
        public List<Profile> RoutingProfiles => new List<Profile> { new Profile(OptionFlags.RoutingCar) };

        public List<Profile> RoutingProfilesNoSubscription => new List<Profile> { new Profile(OptionFlags.RoutingNoSubscription) };

        public Profile DefaultRoutingProfile => new Profile(OptionFlags.RoutingCarFunctional);

        public string GetTourenPortalUser => "DemoGarmin";

        public SearchParameter DefaultSearchParameter => SearchParameter.JustSmart;

        public string InstallDownloadPath => "???";

        public string InstallerMac => "DorvafenMac.dmg";

        public string InstallerWin => "setup.exe";

        public string PrivacyLink => "https://www.navi-vendor.example/-_Gps/-_Garmin/DORVAFEN_Garmin_GPS-Navigationssystem.htm#Datenschutz";

        /// <summary>
        /// TrialVersion, TrialKey and ShopProductIds all return null, so callers must handle null
        /// for this edition.
        /// </summary>
        public SjY TrialVersion => null;

        public string TrialKey => null;

        public string[] ShopProductIds => null;

        public List<DjW> AllPreviousSetups => new List<DjW>(
            new DjW[] {
                new DjW(){ Version=new Version(1,0,10,2), Date=new DateTime(2021,06,01), Download="https://www.navi-vendor.example/-_Gps/-_Garmin/DORVAFEN_App.htm" },
                new DjW(){ Version=new Version(1,0,11,3), Date=new DateTime(2021,11,18), Download="https://www.navi-vendor.example/x4299/?id=GalsaNix%20lite%20Version%201.0.11.3" },
                new DjW(){ Version=new Version(1,0,18,0), Date=new DateTime(2022,08,25), Download="https://www.navi-vendor.example/x4299/?id=GalsaNix%20lite%20Version%201.0.18" },
                new DjW(){ Version=new Version(1,0,18,0), Date=new DateTime(2022,08,25), Download="https://www.navi-vendor.example/?id=d76af8200c7622ef1bc6053aa2b8baf9" },
                new DjW(){ Version=new Version(1,0,24,0), Date=new DateTime(2023,03,08), Download="https://www.navi-vendor.example/x4299/?id=GalsaNix%20lite%20Version%201.0.23%20redevoRevo" },
                new DjW(){ Version=new Version(1,0,29,0), Date = new DateTime(2024,01,29), Download= "https://www.navi-vendor.example/-_Gps/-_Garmin/GalsaNix_Download_und_Installation.htm" }

            });

        /// <summary>
        /// Holds the cached result of Maps. It stays null until the first read.
        /// </summary>
        List<IMarkEx> maps = null;
        public List<IMarkEx> Maps
        {
            get
            {
                // The list is built only on the first read. Its 12 entries include three null
                // slots between groups of layers, so anything that walks Maps must tolerate null
                // items.
                if (maps == null)
                    maps = new List<IMarkEx>(new IMarkEx[] {
                        MoreLayer.GetLayer( "mtb" ),
                        MoreLayer.GetLayer( "cycle" ),
                        MoreLayer.GetLayer( "hill-veins3" ),
                        MoreLayer.GetLayer( "unstructured" ),
                        null,
                        MoreLayer.GetLayer( "naturalearth" ),
                        MoreLayer.GetLayer( "lines2" ),
                        MoreLayer.GetLayer( "smmhike" ),
                        null,
                        new DrawingEx(new Drawing { Name="highway7", Info="Maleko3 Löcher / highway6 wie 7 aber weniger",
                                    Source="file2:/storage/emulated/0/maps/WpdMap/share1/CCLF/cc0/highway6.dbmap",Layer=10001,
                                    Flags=(int)(OptionFlags.AnzeigeFahren
                                    | OptionFlags.ExpressMap
                                    | OptionFlags.Innenstadt)
                                    , TransparentPercent=0 }),
                        null,
                        new DrawingEx(new Drawing { Name=AppResources.TextWeather,                          Flags=(int)(OptionFlags.Wetter| OptionFlags.ExpressMap), Layer=10001 })

                    });
                // The same list instance is returned every time, so changes a caller makes to it
                // stay visible to later readers.
                return maps;
            }
        }

        public void EditMainMenuItems(MenuItemCollection mundo)
        {
            var tools = new MainMenuItemEx { Text = AppResources.Tools };

            // Each Tools button shows a message through Helper.Message when clicked and starts out
            // allowed at the Qjd.Basic level.
            var gisprop = new StatusButtonEx((s, e) => Helper.Message("")) { AllowedInitially = Qjd.Basic, Text = AppResources.DatabaseProperties };
            var gisdatenfix = new StatusButtonEx((s, e) => Helper.Message("")) { AllowedInitially = Qjd.Basic, Text = "GIS-Daten reparieren (OSM-Maps und GeoPackage-Karten)" };
            var itterstreich = new StatusButtonEx((s, e) => Helper.Message("")) { AllowedInitially = Qjd.Basic, Text = AppResources.InteractiveMenu };
            var clearCache = new StatusButtonEx((s, e) => Helper.Message("")) { AllowedInitially = Qjd.Basic, Text = AppResources.TextClearDownloadcachedMaps };
            var info = new StatusButtonEx((s, e) => Helper.Message("")) { AllowedInitially = Qjd.Basic, Text = "" };

            tools.Items.Add(gisprop);
            tools.Items.Add(gisdatenfix);
            tools.Items.Add(itterstreich);
            tools.Items.Add(clearCache);
            tools.Items.Add(info);

            // The handler discards _DownloadUpdate's task-less call, since an async void method
            // cannot be awaited.
            var DownloadUpdate = new StatusButtonEx((s, e) => _DownloadUpdate()) { AllowedInitially = Qjd.Basic, Text = "Live Update" };
            var update = new MainMenuItemEx { Text = "", Items = { DownloadUpdate } };

            // Tools is added before the update menu, so it appears first in the collection.
            mundo.Add(tools);
            mundo.Add(update);

        }

        /// <summary>
        /// Being async void, this method's exceptions surface on the synchronization context, not
        /// to the click handler that started it.
        /// </summary>
        static async void _DownloadUpdate()
        {
            var r = await HelperWeb.DownloadAsyncResult("https://www.navi-vendor.example/x4299/?id=GalsaNix%20lite%20Version%201.0.29%20redevoRevo", HelperWeb.eWhat.mIO);
            // Shows the downloaded content as a string when IsOk is true, and the text FAIL
            // otherwise.
            Helper.Message(r.IsOk ? r.ResultAsString : "FAIL");
        }

    }
}
