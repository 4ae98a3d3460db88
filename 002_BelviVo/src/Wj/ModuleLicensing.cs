/*
 * Decides which licensed modules an account may use, and reshapes the account's module list. An
 * article number is compared by exact match or, when both numbers have at least six characters, by
 * one being a prefix of the other. CheckModuleUsage combines the free-article list, the account's
 * own modules and the running version into a single verdict, and CanUseRouteVehiclePartDetails
 * adds the privileged-account check on top. All catalogue lookups go through GetAvailableModules.
 * MergeModules, UpdateModuleRelations, CalculateLeftoverDays and ConvertTrialModules change module
 * objects or lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using BelviVo;
using QvxUserShared.User;

namespace Wj
{
    internal class ModuleLicensing
    {
        /// <summary>
        /// Articles matched exactly by IsFreeArticle, which also accepts any number starting with
        /// "NaviCoreScout".
        /// </summary>
        private static List<string> freeArticles = new List<string> { "NaviC8", "FREE_ARTICLE" };


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShopStatus ParseShopStatus(object status)
        {
            // Each branch casts status to string, so a non-string argument throws
            // InvalidCastException, while null falls through every comparison to unknown.
            if ((string)status == "ordered")
                return ShopStatus.Ordered;

            if ((string)status == "1")
                return ShopStatus.Payed;

            if ((string)status == "!")
                return ShopStatus.Storno;

            if ((string)status == "+")
                return ShopStatus.Imported;

            if ((string)status == "*")
                return ShopStatus.Locked;

            return ShopStatus.unknown;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ModuleUsageAllowed CheckModuleUsage(object articleNo, object account, object version)
        {
            // Free articles are allowed before the account is cast, so they never depend on the
            // account's modules or on the version.
            string article = (string)articleNo;
            if (IsFreeArticle(article))
                return ModuleUsageAllowed.Yes;

            // Takes the first module whose number matches by ArticleNumbersMatch and passes both
            // T9Q() and Do() as false; a null Modules list also gives null, which ends as
            // NoLicenseForModuleFound.
            Uc module = ((Jj3)account).Modules?.Find(m => ArticleNumbersMatch(m.QvArticleNo, article) && !m.T9Q() && !m.Do());
            if (module == null)
                return ModuleUsageAllowed.NoLicenseForModuleFound;

            if (module.Do())
                return ModuleUsageAllowed.ModuleIsExpired;

            // A licensed module is still refused when the given version's y1hd rejects the
            // article.
            if (((SjY)version).y1hd(article))
                return ModuleUsageAllowed.Yes;

            return ModuleUsageAllowed.DeniedByActualVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsPrivilegedAccount(object account)
        {
            Jj3 user = (Jj3)account;

            // A positive ClientId is decided only by the fixed ids 12, 7, 269 and 1, and the
            // username is not looked at in that case.
            if (user.ClientId > 0)
            {
                if (user.ClientId == 12)
                    return true;

                if (user.ClientId == 7)
                    return true;

                if (user.ClientId == 269)
                    return true;

                return user.ClientId == 1;
            }

            // With no positive ClientId, Auth64 is loaded into an Authentification object and its
            // Username is compared against three fixed names.
            LanraVia.User.Authentification authentification = new LanraVia.User.Authentification();
            authentification.UserPassword64 = user.Auth64;
            if ((string)authentification.Username == "xilqxwxuyhssi")
                return true;

            if ((string)authentification.Username == "service-user-b")
                return true;

            return (string)authentification.Username == "service-user-c";
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CanUseRouteVehiclePartDetails(object account)
        {
            if (account == null)
                return false;

            // The && short-circuits, so module usage is checked only for privileged accounts; this
            // article is not in the free list, so the account needs a matching module.
            return (IsPrivilegedAccount(account) && (CheckModuleUsage("RouteVehiclePartDetails", account, QvxApp.ActualVersion) == ModuleUsageAllowed.Yes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPrivileged(object account)
        {
            if (account == null)
                return false;

            return IsPrivilegedAccount(account);
        }


        /// <summary>
        /// Source modules are matched to target modules by Serial. Unmatched ones are appended by
        /// reference, and matched ones only overwrite the download link, download info, order
        /// status and max usage on the existing target object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MergeModules(List<Uc> target, List<Uc> source)
        {
            if (source == null)
                return;

            foreach (Uc module in source)
            {
                // If source holds two modules with the same Serial, the second one finds the first
                // in target and copies its four fields onto that object.
                Uc existing = target.Find(m => (string)m.Serial == (string)module.Serial);
                if (existing == null)
                    target.Add(module);
                else
                {
                    existing.DownloadLink = module.DownloadLink;
                    existing.DownloadInfo = module.DownloadInfo;
                    existing.OrderStatus = module.OrderStatus;
                    existing.MaxUsage = module.MaxUsage;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateModuleRelations(object account)
        {
            Jj3 user = (Jj3)account;
            if (user.Modules == null)
                return;

            // Modules with ActUsage above zero are passed to Ew before those with zero; modules
            // with a negative ActUsage are not visited at all.
            foreach (Uc module in user.Modules.Where(m => m.ActUsage > 0))
            {
                // Each module receives the user and every other module, compared by reference, as
                // a new list.
                List<Uc> others = user.Modules.Where(m => m != module).ToList();
                module.Ew(user, others);
            }

            foreach (Uc module in user.Modules.Where(m => m.ActUsage == 0))
            {
                List<Uc> others = user.Modules.Where(m => m != module).ToList();
                module.Ew(user, others);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CalculateLeftoverDays(object account)
        {
            Jj3 user = (Jj3)account;
            // Only articles with at least one module of positive UsageDays are processed, but each
            // chain then includes all modules of that exact article number.
            List<string> articles = user.Modules.Where(m => m.UsageDays > 0).Select(m => m.QvArticleNo).Distinct().ToList();
            foreach (string article in articles)
            {
                // The chain is sorted by Created, while the elapsed time below is measured between
                // fV() values; the first module's LeftoverDays is never changed.
                List<Uc> modules = user.Modules.Where(m => m.QvArticleNo == article).OrderBy(m => m.Created).ToList();

                for (int i = 1; i < modules.Count; i++)
                {
                    DateTime previousStart = modules[i - 1].fV();
                    TimeSpan elapsed = modules[i].fV() - previousStart;
                    double elapsedDays = elapsed.TotalDays;

                    double remainingDays = modules[i - 1].UsageDays - elapsedDays;

                    // Unused days carry forward and accumulate. Example: the previous module has
                    // 365 UsageDays and 10 LeftoverDays, and the next starts 300 days later, so it
                    // gets 10 + 65 = 75; with 400 days elapsed it gets 10 + 0.
                    modules[i].LeftoverDays = modules[i - 1].LeftoverDays + (remainingDays > 0 ? remainingDays : 0);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Uc FindVersionModule(object account)
        {
            Jj3 user = (Jj3)account;
            if (user.Modules == null)
                return null;

            Uc result = null;

            // Candidate versions come from jjm.DQF() only for verified users, plus a new Fjo when
            // the OEM config allows demo; with neither, the method returns null.
            List<SjY> versions = new List<SjY>();

            if (user.Verified)
                versions.AddRange(jjm.DQF());

            if (BelviVo.QvxApp.OemConfig.AllowDemo)
                versions.Add(new Fjo());

            foreach (SjY version in versions)
            {
                // The first pass stops at the first version, in list order, that has a module with
                // d9K() true.
                Uc found = user.Modules.Find(m => m.d9K() && ArticleNumbersMatch(m.QvArticleNo, version.QvArticleNo));
                if (found != null)
                {
                    result = found;
                    break;
                }
            }

            if (result != null)
                return result;

            foreach (SjY version in versions)
            {
                // Without a break, this fallback keeps the match from the last version in the
                // list, not the first.
                Uc found = user.Modules.Find(m => m.w95() && !m.AC() && ArticleNumbersMatch(m.QvArticleNo, version.QvArticleNo));
                if (found != null)
                    result = found;
            }

            return result;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ArticleNumbersMatch(object first, object second)
        {
            // Example: "NaviCC1" and "NaviCC" match because both have at least six characters and
            // one is a prefix of the other, while "NaviC" only matches "NaviC" exactly.
            if (string.IsNullOrEmpty((string)first))
                return false;

            if ((string)first == (string)second)
                return true;

            if (((string)first).Length < 6)
                return false;

            if (((string)second).Length < 6)
                return false;

            if (((string)first).StartsWithCaseInvariant((string)second))
                return true;

            return ((string)second).StartsWithCaseInvariant((string)first);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Uc GetSearchModule(SearchParameter.eWhere where)
        {
            // Office searches map to the NaviCoreScout module and web searches to NaviCore2W;
            // every other value gives null.
            if (where == SearchParameter.eWhere.SearchFromOffice)
                return FindModule("NaviCoreScout");

            if (where == SearchParameter.eWhere.SearchFromWww)
                return FindModule("NaviCore2W");


            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<Uc> GetProfileModules(object profile)
        {
            Uc tourismAdapter = FindModule("NaviTourismusAdapter");
            Uc timetableAdapter = FindModule("NaviFlexFahrplanAdapter");
            string actualArticleNo = QvxApp.ActualVersion.QvArticleNo;

            // The PQR option takes precedence over the engine. The returned lists can contain null
            // entries wherever FindModule finds no module.
            if (((Profile)profile).HasOption(MoreOptionFlags.PQR))
                return new List<Uc> { FindModule("NaviCore2W"), tourismAdapter, timetableAdapter };

            switch (((Profile)profile).Engine)
            {
                // With ABC set, engine 2 gets the same three modules as PQR; otherwise it gets the
                // full five, starting with the running version's module.
                case (OptionFlags)2:
                    {
                        if (((Profile)profile).HasOption(MoreOptionFlags.ABC))
                            return new List<Uc> { FindModule("NaviCore2W"), tourismAdapter, timetableAdapter };
                        return new List<Uc> { FindModule(actualArticleNo), FindModule("NaviCoreScout"), FindModule("NaviCore2W"), tourismAdapter, timetableAdapter };
                    }

                case (OptionFlags)32:
                case (OptionFlags)16384:
                    {
                        return new List<Uc> { FindModule("NaviCore2W"), tourismAdapter, timetableAdapter };
                    }

                // VectorW2 still reaches its own case below, because a switch matches values and
                // not the position of the default label.
                case OptionFlags.VectorScout:
                default:
                    return null;

                case OptionFlags.VectorW2:
                    return new List<Uc> { FindModule(actualArticleNo), FindModule("NaviCoreScout"), FindModule("NaviCore2W"), tourismAdapter, timetableAdapter };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProductFamily(object text)
        {
            // Case-sensitive, and it returns only the first occurrence; with no match, Value is an
            // empty string.
            string pattern = @"(NAVI|TAXI|master)";
            return ((Regex.Match((string)text, pattern))).Value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Uc FindModule(object articleNo)
        {
            // Returns the first catalogue module that matches under ArticleNumbersMatch, or null.
            return GetAvailableModules().Find(m => ArticleNumbersMatch((string)articleNo, m.QvArticleNo));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetModuleName(object articleNo)
        {
            Uc module = GetAvailableModules().Find(m => ArticleNumbersMatch((string)articleNo, m.QvArticleNo));
            if (module == null)
                return "";

            return module.Name;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsModuleImported(object articleNo)
        {
            // Only ImportStatus values 1 and 4 count as imported.
            return GetAvailableModules().Find(m => ArticleNumbersMatch((string)articleNo, m.QvArticleNo) && (m.ImportStatus == 1 || m.ImportStatus == 4)) != null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFreeArticle(object articleNo)
        {
            if (freeArticles.Contains((string)articleNo))
                return true;

            return ((string)articleNo).StartsWith("NaviCoreScout");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetRelatedArticles(object articleNo)
        {
            // Exact, case-sensitive match; unknown numbers get a new empty list. Every call builds
            // a new list, so a caller can change it without affecting later calls.
            switch ((string)articleNo)
            {
                case "NaviCoreScout":
                    return new List<string> { "NaviCore2W" };
                case "NaviC1":
                    return new List<string> { "NaviC5" };
                case "NaviCC":
                    return new List<string> { "NaviCC1" };
                case "NaviC8":
                    return new List<string> { "NaviC4" };
                case "NaviCA":
                    return new List<string> { "NaviC6", "NaviCA0" };
                case "NaviC2":
                case "NaviC3":
                case "NaviC4":
                case "NaviCG":
                    return new List<string> { "NaviCCD", "NaviCCN", "NaviCGD", "NaviCGN", "NaviCG", "NaviCK", "NaviCKD", "NaviCKN" };
                case "NaviC5":
                    return new List<string> { "NaviC1", "NaviC5" };
                default:
                    return new List<string>();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task ReloadModulesAsync()
        {
            await VJ.u5();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<Uc> GetAvailableModules()
        {
            return VJ.pd();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Uc CreateModule(int importStatus, object articleNo, object name)
        {
            Uc module = new Uc();
            module.ImportStatus = importStatus;
            module.QvArticleNo = (string)articleNo;
            module.Name = (string)name;
            return module;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ConvertTrialModules(ref List<Uc> modules)
        {
            // Candidates are copied with ToList so that the loop can remove and add entries in
            // modules. OrderStatus "!" is the value ParseShopStatus maps to Storno.
            List<Uc> candidates = modules.Where(m => (m.QvArticleNo.Contains("NaviCC")
                || m.QvArticleNo.Contains("NaviC5")
                || m.QvArticleNo.Contains("NaviCG")
                || m.QvArticleNo.StartsWithCaseInvariant("NaviCCD")
                || m.QvArticleNo.StartsWithCaseInvariant("NaviCC1")
                || m.QvArticleNo.StartsWithCaseInvariant("NaviCCN")
                || m.QvArticleNo.StartsWithCaseInvariant("NaviCGD"))
                && m.OrderStatus != "!").ToList();
            foreach (var candidate in candidates)
            {
                try
                {
                    // Numbers look like "base-extra", and both parts must exactly match catalogue
                    // numbers. When the catalogue is not empty, a number without '-' throws on
                    // parts[1] and goes to the catch block.
                    string[] parts = candidate.QvArticleNo.Split('-');
                    Uc baseModule = GetAvailableModules().Find(m => (m.QvArticleNo == parts[0]));
                    Uc extraModule = GetAvailableModules().Find(m => (m.QvArticleNo == parts[1]));

                    if (baseModule == null || extraModule == null)
                        continue;

                    // The candidate is removed before any replacement is added.
                    modules.Remove(candidate);

                    // Only these four base numbers get their own entry, built from candidate.M8()
                    // with the base's name and number.
                    if (baseModule.QvArticleNo == "NaviC4" || baseModule.QvArticleNo == "NaviCCD" || baseModule.QvArticleNo == "NaviCK" || baseModule.QvArticleNo == "NaviCKD")
                    {
                        Uc baseCopy = candidate.M8();
                        baseCopy.Name = baseModule.Name;
                        baseCopy.QvArticleNo = baseModule.QvArticleNo;
                        // The candidate's full number inside Serial is replaced by the new number,
                        // e.g. a serial containing "NaviC4-NaviC5X" then contains "NaviC4".
                        baseCopy.Serial = ((string)candidate.Serial).Replace((string)candidate.QvArticleNo, (string)baseCopy.QvArticleNo);
                        modules.Add(baseCopy);
                    }

                    // A second entry with 365 usage days is created only when the extra part
                    // starts with "NaviC5".
                    if (!extraModule.QvArticleNo.StartsWithCaseInvariant("NaviC5"))
                        continue;

                    Uc trialCopy = candidate.M8();
                    trialCopy.Name = extraModule.Name;
                    trialCopy.QvArticleNo = extraModule.QvArticleNo;
                    trialCopy.DownloadLink = "https://download.example/trial";
                    trialCopy.DownloadInfo = "<TrialUpdate>";
                    trialCopy.UsageDays = 365;
                    trialCopy.Serial = ((string)candidate.Serial).Replace(candidate.QvArticleNo, trialCopy.QvArticleNo);
                    modules.Add(trialCopy);
                }
                catch (Exception exception)
                {
                    // Failures are logged with the article number and message joined by "<:>", and
                    // the loop then moves on to the next candidate.
                    BelviVo.QvxApp.Diagnose.AddEvent("CreateTrialForMasterVersion", EventType.Error, (string)candidate.QvArticleNo + "<:>" + exception.Message, false);
                }
            }
        }
    }
}
