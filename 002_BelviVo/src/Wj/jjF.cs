using System;
using System.Collections.Generic;
using System.Linq;
using BelviVo;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using QvxUserShared.User;

namespace Wj
{
    /// <summary>
    /// The licence rules on the licence record: article numbers, the edition module, module usage,
    /// subscriptions. Most hand on to ModuleLicensing, which spells them out.
    /// </summary>
    public static class jjF
    {
        [ThreadStatic]
        private static bool _lookingUpName;

        /// <summary>
        /// Whether two article numbers stand for the same article.
        /// </summary>
        public static bool r9m(string first, string second)
        {
            return ModuleLicensing.ArticleNumbersMatch(first, second);
        }

        /// <summary>
        /// Saves the licence record to the account manager's licence file.
        /// </summary>
        public static void c98(Jj3 record)
        {
            QvxApp.AccountManager?.SaveLicense(record);
        }

        /// <summary>
        /// The catalogue name of an article; empty when the catalogue does not know it.
        /// </summary>
        public static string C9u(string articleNo)
        {
            if (_lookingUpName || string.IsNullOrEmpty(articleNo) || VJ.pd() == null)
            {
                return string.Empty;
            }
            try
            {
                _lookingUpName = true;
                return ModuleLicensing.GetModuleName(articleNo);
            }
            finally
            {
                _lookingUpName = false;
            }
        }

        /// <summary>
        /// Whether the module catalogue knows the article; without a catalogue none is known.
        /// </summary>
        public static bool E9O(string articleNo)
        {
            return VJ.pd() != null && ModuleLicensing.FindModule(articleNo) != null;
        }

        /// <summary>
        /// The modules read from the file server are taken as they are: combined trial articles
        /// are not split into new modules here.
        /// </summary>
        public static void z9E(ref List<Uc> modules)
        {
        }

        public static List<string> i9Y(string articleNo)
        {
            return ModuleLicensing.GetRelatedArticles(articleNo);
        }

        /// <summary>
        /// The module of the record that licenses an edition, or null.
        /// </summary>
        public static Uc X9R(Jj3 record)
        {
            return record == null ? null : ModuleLicensing.FindVersionModule(record);
        }

        public static Uc Q9X(SearchParameter.eWhere where)
        {
            return VJ.pd() == null ? null : ModuleLicensing.GetSearchModule(where);
        }

        public static ModuleUsageAllowed L9S(string articleNo, Jj3 record, SjY version)
        {
            if (record == null)
            {
                return ModuleUsageAllowed.NoLicenseFound;
            }
            return ModuleLicensing.CheckModuleUsage(articleNo, record, version);
        }

        public static void F94(List<Uc> target, List<Uc> source)
        {
            ModuleLicensing.MergeModules(target, source);
        }

        public static ShopStatus E9g(string orderStatus)
        {
            return ModuleLicensing.ParseShopStatus(orderStatus);
        }

        /// <summary>
        /// Whether the record holds a subscription (a module with a term) that is usable now.
        /// </summary>
        public static bool A9w(Jj3 record)
        {
            return record?.Modules != null && record.Modules.Any(m => m.UsageDays > 0 && m.d9K());
        }
    }
}
