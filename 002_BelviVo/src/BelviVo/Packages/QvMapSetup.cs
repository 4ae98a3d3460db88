using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BelviVo.Packages
{
    public class QvMapSetup
    {
        /// <summary>
        /// Static state written by the extraction step and read by Import.
        /// </summary>
        private static string _copyright = null;
        private static string _info = null;
        private static string _articleno = null;
        private static string _articlename = null;
        private static string _file = null;
        private static string _destroot = null;

        public static async Task<bool> ExtractPackageInfoFromZipfile(string zipfile)
        {
            // Resetting first means an early return leaves no values from a previously read
            // package.
            _copyright = ""; _info = ""; _articleno = ""; _file = ""; _destroot = ""; _articlename = "";
            if (!DbHelper.IsZipfile(zipfile))
                return false;
            _file = zipfile;
            _articleno = ArticlenoFromFilename(zipfile);
            // Regex.Match returns an empty Value when nothing matches, so a path without an
            // article number is rejected here.
            if (string.IsNullOrEmpty(_articleno))
                return false;
            _articlename = PackageCatalog.GetArticlename(_articleno);
            using (var xfile = File.OpenRead(zipfile))
            {
                return await ExtractPackageInfo(xfile);
            }
        }

        private static async Task<bool> ExtractPackageInfo(Stream zipfile)
        {
            bool ok;
            try
            {
                ok = await Task.Run(() =>
                {
                    using (var zfile = new ZipArchive(zipfile, ZipArchiveMode.Read, false))
                    {
                        // Like matches wildcards, so this takes the first entry whose path
                        // contains "info" followed somewhere later by the language code.
                        var entry = zfile.Entries.FirstOrDefault((e) => Extensions.Like(e.FullName, "*info*" + AppResources.ResourceLanguage + "*"));
                        if (entry == null)
                            return false;
                        _info = ReadTextFromZipEntry(entry);
                        // Removing the entry's file name leaves its directory prefix, e.g.
                        // "pkg/data/info_x.txt" gives "pkg/data/", or "" when the entry is at the
                        // archive top level.
                        _destroot = entry.FullName.Replace(entry.Name, "");
                        entry = zfile.Entries.FirstOrDefault((e) => Extensions.Like(e.FullName, "*copyright*" + AppResources.ResourceLanguage + "*"));
                        _copyright = ReadTextFromZipEntry(entry);
                        return true;
                    }
                });
            }
            catch (Exception)
            {
                // A corrupt or unreadable archive is reported as false instead of throwing.
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Returns true only when every collected database path is imported successfully;
        /// exceptions are reported through reportprogress with Error status and give false.
        /// </summary>
        public static async Task<bool> Import(string destpath, Func<string, string, Task<bool>> importaction, ReportProgressDelegate reportprogress)
        {
            bool ok;
            try
            {
                reportprogress?.Invoke(string.Format(AppResources.Importing, ""), eReportStatus.Progress, 0);
                string productpath = System.IO.Path.Combine(destpath, _articleno);
                Directory.CreateDirectory(productpath);
                bool allimported = await Task.Run(async () =>
                {
                    var imported_paths = new List<string>();
                    var paths = new List<string>();

                    using (var xfile = File.OpenRead(_file))
                    using (var zip = new ZipArchive(xfile, ZipArchiveMode.Read, false))
                    {
                        foreach (var entry in zip.Entries)
                        {
                            // With an empty root every entry contains it, so the whole archive is
                            // considered.
                            if (!entry.FullName.Contains(_destroot))
                                continue;
                            if (entry.FullName == _destroot)
                                continue;
                            // Stripping the root places package content directly under
                            // productpath, e.g. "pkg/data/maps/a.db" with root "pkg/data/" becomes
                            // "maps/a.db".
                            string filename = _destroot.Length == 0 ? entry.FullName : entry.FullName.Replace(_destroot, "");
                            var fullname = System.IO.Path.Combine(productpath, filename);
                            fullname = fullname.Replace("<path-separator>", "<local-separator>");
                            // Skips entries whose relative path, for example through "..", would
                            // resolve outside the product folder.
                            if (!IsInsideFolder(fullname, productpath))
                                continue;

                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                // An empty Name marks a directory entry. The count includes the
                                // entry itself, so only directories with at least one entry
                                // beneath them are created.
                                if (zip.Entries.Count((e) => e.FullName.Contains(entry.FullName)) > 1)
                                    Directory.CreateDirectory(fullname);
                                continue;
                            }

                            // Existing files are overwritten.
                            entry.ExtractToFile(fullname, true);

                            // Gets file extension from entry name.
                            string ex = Path.GetExtension(entry.Name).ToLower();
                            // Files with this extension are still extracted but are not offered
                            // for import.
                            if (ex == "<skipped-extension>")
                                continue;

                            // Only the first .db file in each directory is imported. Other files
                            // are imported only when their content is recognised as a Mapsforge
                            // database.
                            if (ex == ".db")
                            {
                                string dir = Path.GetDirectoryName(fullname);
                                if (imported_paths.Contains(dir))
                                    continue;
                                imported_paths.Add(dir);
                                paths.Add(fullname);
                            }
                            else if (Filetypes.MatchContent(fullname, Subtype.DatabaseMapsforge))
                                paths.Add(fullname);
                        }
                    }

                    string articlename = _articlename;
                    bool result = true;
                    foreach (var path in paths)
                        if (!await importaction(path, articlename))
                            result = false;
                    return result;
                });
                // The success message is sent only when every import succeeded; a partial failure
                // returns false without a message.
                if (allimported)
                    reportprogress?.Invoke(string.Format(AppResources.ImportSuccessful, _articlename), eReportStatus.OK, 0);
                ok = allimported;
            }
            catch (Exception ex)
            {
                string msg = HelperX.CreateExeptionMessage(ex, true);
                if (reportprogress != null) reportprogress(msg, eReportStatus.Error, 0);
                ok = false;
            }
            return ok;
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            string root = Path.GetFullPath(folder);
            // The trailing separator stops a sibling such as "…\123x" from counting as inside
            // "…\123". The comparison ignores case.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static string ArticlenoFromFilename(string filename)
        {
            string pattern = "<articleno-pattern>";
            return Regex.Match(filename, pattern).Value;
        }

        private static string ReadTextFromZipEntry(ZipArchiveEntry entry)
        {
            if (entry == null)
                return string.Empty;
            string text;
            using (var reader = new StreamReader(entry.Open(), Encoding.Default))
            {
                text = reader.ReadToEnd();
            }
            return text;
        }
    }
}
