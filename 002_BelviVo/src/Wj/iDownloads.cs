/*
 * Builds a static server entry whose local file list is assembled from the account's owned modules
 * that have a download link and an article number with one of four prefixes. The entries are
 * de-duplicated by name, sized through parseSizeMB and sorted newest first. A second class exposes
 * a static check of a URL against the Ooxx field, and the current two-letter ISO language name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviVo;
using System.Windows.Threading;
using LanraVia;
using LanraVia.Geo;
using static LanraVia.Packages.QvFiles;
using Windows.Security.Cryptography.Core;
using LanraVia.Packages;
using System.Diagnostics.Eventing.Reader;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using LanraVia.Localization;

namespace Wj
{
    public class iFD
    {
        static iFD()
        {
            RJo.KP9YRz();
            // The static constructor runs once before the first access to any static member of
            // iFD, so D56 is always assigned by the time callers read it.
            D56 = new Server
            {
                Name = AppResources.QvShopMyPurchases,
                GetFilesLocal = delegate (string moduleType)
                {
                    FileList fileList = new()
                    {
                        Name = AppResources.QvShopMyPurchases,
                        Info = AppResources.QvShopMyDownloadsHint,
                        OriginalUrl = SJ0.Q903(8906),
                        Files = [],
                    };

                    var ownedModules = QvxApp.AccountManager.jbM();
                    foreach (var module in ownedModules.Modules.Where((m) =>
                        !string.IsNullOrEmpty(m.DownloadLink) &&
                        (m.QvArticleNo.StartsWith(SJ0.Q903(164118)) ||
                        m.QvArticleNo.StartsWith(SJ0.Q903(173782)) ||
                        m.QvArticleNo.StartsWith(SJ0.Q903(173788)) ||
                        m.QvArticleNo.StartsWith(SJ0.Q903(164112)))))
                    {
                        string name = module.QvArticleNo + SJ0.Q903(8966) + module.Name;
                        // Names combine article number and module name, so when two modules
                        // produce the same name only the first one found is kept.
                        if (!fileList.Files.Any((f) => f.Name == name))
                        {
                            fileList.Files.Add(new File
                            {
                                Name = name,
                                ModuleID = module.QvArticleNo,
                                SizeMB = parseSizeMB(module.DownloadInfo),
                                Url = module.DownloadLink,
                                Date = module.Created,
                                Categories = new List<string> { SJ0.Q903(8976) }
                            });
                        }
                    }

                    // OrderByDescending is a stable sort, so files with equal Created dates keep
                    // the order in which they were added.
                    fileList.Files = fileList.Files.OrderByDescending((f) => f.Date).ToList();
                    return fileList;
                },
            };
        }
        public static object D56;

        public iFD()
        {
            RJo.KP9YRz();
        }

        static int parseSizeMB(string s)
        {
            // Null or empty input gives 0. A parsed value that is zero, negative or NaN fails the
            // mb > 0 test and gives 1, as does a string with neither unit marker.
            if (string.IsNullOrEmpty(s)) return 0;
            double mb = LanraVia.Geo.Units.StringToDouble(s.Replace(SJ0.Q903(8994), ""));
            if (!(mb > 0)) return 1;

            if (LanraVia.Extensions.ContainsCaseInvariant(s, SJ0.Q903(9004)))
            {
                return (int)mb;
            }
            else if (LanraVia.Extensions.ContainsCaseInvariant(s, SJ0.Q903(9012)))
            {
                // The first marker is checked first and wins. With the second marker, a value of
                // 1.5 gives (int)(1.5 * 1024) = 1536.
                return (int)(mb * 1024);
            }
            else
                return 1;
        }
    }

    public partial class kFH
    {
        static jM m_Ooxx;
        /// <summary>
        /// The setter is private, so only code inside kFH can replace the shared instance.
        /// </summary>
        internal static jM Ooxx { get { return m_Ooxx; } private set
            {
                m_Ooxx = value;
            }
        }

        internal static bool IsQvKondition(string originalUrl)
        {
            // An empty or null URL returns false without reading Ooxx.
            if (!string.IsNullOrEmpty(originalUrl))
            {
                var fileUrl = new jM(originalUrl);
                return Ooxx.Sk(fileUrl, 1);
            }
            else
                return false;
        }

        public kFH()
        {
            RJo.KP9YRz();
        }
                

        public static string Language
        {
            get
            {
                // This is read fresh on every access and is not cached.
                var ul = BelviVo.Native.Hardware.yY5();
                return ul.TwoLetterISOLanguageName;
            }
        }
    }

}
