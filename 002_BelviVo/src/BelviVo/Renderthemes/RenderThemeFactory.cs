/*
 * Finds render-theme and tag-mapping files under a root folder, imports zipped themes, and builds
 * cached RenderThemeEx objects from embedded resources or from files on disk. set_values stores
 * the root and default theme name and scans the root. Load fills four lists that
 * GetRenderThemeFile, IsQmvRtTmInstalled and the import methods read. LoadFile unpacks an archive
 * into a subfolder of the root and scans again. GetCustomRenderTheme tries the cache, then an
 * embedded resource, then a file found through FilesRt, and passes a callback that loads symbol
 * images.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Files;
using LanraVia.Packages;
using LanraVia.Qmv;
using BelviVo.Skia;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;


namespace BelviVo.Renderthemes
{
    public class RenderThemeFactory
    {
        /// <summary>
        /// The static constructor sets this first and set_values replaces it. GetMapItemRenderTheme
        /// uses the raw name, while DefaultRenderThemeName first resolves it to a path.
        /// </summary>
        private static string _defaultRenderThemeName;
        private static string _renderThemeRoot;

        /// <summary>
        /// Load contains no await, so the scan runs to completion on this thread and the lists are
        /// filled before set_values returns, even though the task is discarded.
        /// </summary>
        public static void set_values(string defaultRenderThemeName, string renderThemeRoot)
        {
            _defaultRenderThemeName = defaultRenderThemeName;
            _renderThemeRoot = renderThemeRoot;
            Load(true);
        }

        /// <summary>
        /// FilesRt and NamesRt are parallel, so entry i of one matches entry i of the other; the
        /// same holds for FilesTm and NamesTm. Each Load assigns new lists, so references held from
        /// an earlier scan stop changing.
        /// </summary>
        public static List<string> FilesRt { get; private set; }
        public static List<string> NamesRt { get; private set; }
        public static List<string> FilesTm { get; private set; }
        public static List<string> NamesTm { get; private set; }

        public static string DefaultRenderThemeName
        {
            get { return GetRenderThemeFile(_defaultRenderThemeName); }
        }

        /// <summary>
        /// True only when a render-theme display name and a tag-mapping display name each equal a
        /// fixed Q903 string, compared case-invariantly.
        /// </summary>
        static bool IsQmvRtTmInstalled
        { get {

                    return !String.IsNullOrEmpty(NamesRt.Find(n => LanraVia.Extensions.EqualCaseInvariant(n, Wj.SJ0.Q903(180782))))
                        && !String.IsNullOrEmpty(NamesTm.Find(n => LanraVia.Extensions.EqualCaseInvariant(n, Wj.SJ0.Q903(180798))));

                }  }

        /// <summary>
        /// Reads every file under the root that matches the Q903(27716) pattern, in all subfolders.
        /// A file that passes IsValidRendertheme counts only as a render theme, even if it would
        /// also pass the tag-mapping check. A file that passes neither check is left out.
        /// </summary>
        private static async Task Load(bool unpacklocal = false)
        {
            FilesRt = new List<string>();
            NamesRt = new List<string>();
            FilesTm = new List<string>();
            NamesTm = new List<string>();

            string srttm;

            foreach (string lrpfof in Directory.GetFiles(_renderThemeRoot, Wj.SJ0.Q903(27716), SearchOption.AllDirectories).ToList())
            {
                try
                {
                    srttm = File.ReadAllText(lrpfof);
                    if (LanraVia.Qmv.RenderThemeEx.IsValidRendertheme(srttm))
                    {
                        FilesRt.Add(lrpfof);
                        // The display name is the file name without its folder or extension,
                        // passed through ToProperCase, so folder structure never shows in NamesRt.
                        NamesRt.Add(Path.GetFileNameWithoutExtension(lrpfof).ToProperCase(true));
                    }
                    else if (LanraVia.Qmv.RenderThemeEx.IsValidTagmapping(srttm))
                    {
                        FilesTm.Add(lrpfof);
                        NamesTm.Add(Path.GetFileNameWithoutExtension(lrpfof).ToProperCase(true));
                    }
                } catch(Exception)
                {
                }
            }
        }

        /// <summary>
        /// Scans again and returns true at once if both required files are present. Otherwise it
        /// imports the Q903(192104) archive through LoadFile on a worker task and returns the
        /// result of the same check afterwards.
        /// </summary>
        public static async Task<bool> LoadSimpleOnly(ReportProgressDelegate progress = null)
        {
            await Load(false);
            if (IsQmvRtTmInstalled)
                return true;

            await Task.Run(async () =>
            {
                if (!IsQmvRtTmInstalled)
                    await LoadFile(Wj.SJ0.Q903(192104), progress);
            });
            return IsQmvRtTmInstalled;
        }

        /// <summary>
        /// Only inspects the archive and extracts nothing. It returns true as soon as one line of
        /// an entry ending in the Q903(134920) suffix passes IsValidRendertheme. Any exception,
        /// such as a stream that is not a zip, gives false. With leaveOpen false, disposing the
        /// archive also disposes the caller's stream.
        /// </summary>
        public static async Task<bool> LoadZipSingleUnpack(Stream zipfile)
        {
            bool b = false;

            try
            {
                b = await Task.Run(() =>
                {
                    using (var zip = new ZipArchive(zipfile, ZipArchiveMode.Read, false))
                    {
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            if (!entry.FullName.EndsWithCaseInvariant(Wj.SJ0.Q903(134920)))
                                continue;

                            using (Stream stream = entry.Open())
                            {
                                foreach (string line in LanraVia.HelperX.ReadLinesStream(stream))
                                    if (LanraVia.Qmv.RenderThemeEx.IsValidRendertheme(line))
                                        return true;
                            }
                        }
                    }
                    return false;
                });
            }
            catch (Exception)
            {
                b = false;
            }

            return b;
        }

        /// <summary>
        /// Extracts into root/&lt;archive name without extension&gt;; for example, Alpine.zip goes
        /// to root/Alpine, and existing files are overwritten. On failure it shows the exception
        /// text, sends an empty Finished report and returns false.
        /// </summary>
        private static async Task<bool> LoadFile(Stream zipfile, string file, ReportProgressDelegate reportprogress)
        {
            try
            {
                await Task.Run(async () =>
                {
                    reportprogress?.Invoke(string.Format(LanraVia.Localization.AppResources.Importing, Path.GetFileName(file)), eReportStatus.Running, 0);

                    string name = Path.GetFileNameWithoutExtension(file);
                    string dir = Path.Combine(_renderThemeRoot, name);
                    Directory.CreateDirectory(dir);

                    using (var zip = new ZipArchive(zipfile, ZipArchiveMode.Read, false))
                    {
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            // GetExtractPath gives null for an entry that would land outside dir,
                            // and such an entry is skipped.
                            string target = GetExtractPath(dir, entry.FullName);
                            if (target == null)
                                continue;

                            // A ZipArchiveEntry whose Name is empty is a folder entry, so only the
                            // folder is created.
                            if (string.IsNullOrEmpty(entry.Name))
                                Directory.CreateDirectory(target);
                            else
                            {
                                // The parent folder is created here because an archive need not
                                // contain separate folder entries.
                                Directory.CreateDirectory(Path.GetDirectoryName(target));
                                entry.ExtractToFile(target, true);
                            }
                        }
                    }

                    // The scan runs again so the newly extracted themes appear in FilesRt and
                    // NamesRt.
                    await Load(false);

                    reportprogress?.Invoke(string.Format(LanraVia.Localization.AppResources.ImportSuccessful, name), eReportStatus.Finished, 0);
                });
                return true;
            }
            catch (Exception e)
            {
                Helper.Message(LanraVia.HelperX.CreateExeptionMessage(e, true, null), MessageBoxType.Information);
                reportprogress?.Invoke("", eReportStatus.Finished, 0);
            }
            return false;
        }

        /// <summary>
        /// The trailing separator stops a sibling folder from passing the prefix test; for example,
        /// a root of C:\t\Alpine would otherwise match C:\t\AlpineX\a. An entry such as ../a.txt
        /// resolves to the parent folder, fails StartsWith and gives null. The comparison ignores
        /// case.
        /// </summary>
        private static string GetExtractPath(string dir, string entryName)
        {
            string root = Path.GetFullPath(dir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            string target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? target : null;
        }

        public static async Task<bool> LoadFile(string zipfile, ReportProgressDelegate reportprogress)
        {
            using (FileStream fs = (FileStream)File.OpenRead(zipfile))
                return await LoadFile(fs, zipfile, reportprogress);
        }

        /// <summary>
        /// An empty name gives string.Empty and an existing path is returned unchanged. Otherwise
        /// the folder and extension are stripped and the Q903(134920) suffix is added. The result
        /// is the first FilesRt path whose file name ends with that text, ignoring case, or null.
        /// Because this is an ends-with test, a name such as Alpine also matches MyAlpine.
        /// </summary>
        public static string GetRenderThemeFile(string rtname)
        {
            if (string.IsNullOrEmpty(rtname))
                return string.Empty;

            if (File.Exists(rtname))
                return rtname;

            string file = Path.GetFileNameWithoutExtension(rtname) + Wj.SJ0.Q903(134920);
            return FilesRt.Find(f => Path.GetFileName(f).EndsWithCaseInvariant(file));
        }

  public    RenderThemeFactory()
        {

        }

        static RenderThemeFactory()
    {
        _defaultRenderThemeName= (string)Wj.SJ0.Q903(134932);
    }

/// <summary>
/// Entries are added only for themes loaded from files, and they are stored under the name after
/// the suffix is added. Lookups use the name exactly as the caller passed it.
/// </summary>
static Dictionary<string, LanraVia.Qmv.RenderThemeEx> _cache;


public static RenderThemeEx GetDefaultBuiltIn()
        {
            return GetCustomRenderTheme(DefaultRenderThemeName);
        }

        /// <summary>
        /// Returns null when neither a resource nor a file is found, or when any step throws.
        /// </summary>
        public static RenderThemeEx GetCustomRenderTheme(string rt_name)
        {
            RenderThemeEx selected_rt = null;

            // The first call creates the dictionary and skips the lookup, because it is still
            // empty.
            if (_cache == null)
                _cache = new Dictionary<string, LanraVia.Qmv.RenderThemeEx>();
            else if (_cache.TryGetValue(rt_name, out selected_rt))
                return selected_rt;

            try
            {
                if (!rt_name.EndsWithCaseInvariant(Wj.SJ0.Q903(134920)))
                    rt_name = rt_name + Wj.SJ0.Q903(134920);

                string resourcename = HelperX.FindResourceName(rt_name);

                if (!string.IsNullOrEmpty(resourcename))
                {
                    // Removing the theme's own file name from the resource name leaves a prefix,
                    // and the symbol paths from the XML are added to that prefix.
                    string rtpath = LanraVia.Extensions.ReplaceCaseInvariant(resourcename, rt_name, "", StringComparison.OrdinalIgnoreCase);
                    // Resources with the first two extension groups are returned as stored. The
                    // third group goes through SkiaConversions.GetScaledPng with 40 and 1.
                    // Anything else, or a missing resource, gives null.
                    Func<string, byte[]> gethandlersym = (symbolfromxml) =>
                    {
                        string icon = HelperX.FindResourceName(rtpath + symbolfromxml);

                        if (string.IsNullOrEmpty(icon))
                            return null;

                        if (LanraVia.Files.Filetypes.MatchExtension(icon, new string[] { Wj.SJ0.Q903(450), Wj.SJ0.Q903(440) }))
                            return HelperX.ReadImageFromResource(icon, null);
                        else if (LanraVia.Files.Filetypes.MatchExtension(icon, new string[] { Wj.SJ0.Q903(141256) }))
                            return SkiaConversions.GetScaledPng(HelperX.ReadImageFromResource(icon, null), 40f, 1f);

                        return null;
                    };

                    var rendertheme = new RenderTheme();
                    rendertheme.Xml = HelperX.ReadTextFromResource(HelperX.FindResourceName(resourcename), null);
                    rendertheme.Name = resourcename;
                    rendertheme.Icons = null;

                    // The theme starts with an empty StyleTags list before SetRenderTheme fills it
                    // from the XML and the callback.
                    selected_rt = new RenderThemeEx(new List<StyleTags>());
                    selected_rt.SetRenderTheme(rendertheme, gethandlersym);
                    return selected_rt;
                }

                string rtfile = GetRenderThemeFile(rt_name);

                if (!File.Exists(rtfile))
                    return null;

                string rtdir = Path.GetDirectoryName(rtfile);
                // Only the file name of the symbol path is kept and searched for under the theme's
                // folder, so any folder part in the XML is ignored. The first match is used.
                Func<string, byte[]> gethandlersymfile = (symbolfromxml) =>
                {
                    var symbolfromxmlname = Path.GetFileName(symbolfromxml);

                    FileProperties file = QvxApp.FileOperations.GetFiles(rtdir, symbolfromxmlname, false, true).FirstOrDefault();
                    string icon = file == null ? null : file.LocalPathFile;

                    if (string.IsNullOrEmpty(icon))
                        return null;

                    if (LanraVia.Files.Filetypes.MatchExtension(icon, new string[] { Wj.SJ0.Q903(450), Wj.SJ0.Q903(440) }))
                        return File.ReadAllBytes(icon);
                    else if (LanraVia.Files.Filetypes.MatchExtension(icon, new string[] { Wj.SJ0.Q903(141256) }))
                        return SkiaConversions.GetScaledPng(File.ReadAllBytes(icon), 40, 1);

                    return null;
                };

                string xml=File.ReadAllText(rtfile);

                var rt = new RenderTheme { Xml = xml };
                rt.Name = rt_name;
                rt.Icons = null;

                selected_rt = new RenderThemeEx(new List<StyleTags>());
                selected_rt.SetRenderTheme(rt, gethandlersymfile);

                _cache[rt_name] = selected_rt;

                return selected_rt;
            }
            catch(Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Throws if mapitem is not a LanraVia.Db.MapItem. Missing settings, or an empty theme
        /// name, are written back into the item, so after the call the item holds the default name.
        /// </summary>
        public static RenderThemeEx GetMapItemRenderTheme(object mapitem)
    {
            if ((((LanraVia.Db.MapItem)mapitem).Vecmapsettings)==null)
                ((LanraVia.Db.MapItem)mapitem).Vecmapsettings = new LanraVia.Qmv.VecmapSettings();

            if (string.IsNullOrEmpty(((LanraVia.Qmv.VecmapSettings)((LanraVia.Db.MapItem)mapitem).Vecmapsettings).RenderTheme))
                ((LanraVia.Qmv.VecmapSettings)((LanraVia.Db.MapItem)mapitem).Vecmapsettings).RenderTheme = _defaultRenderThemeName;

            return GetCustomRenderTheme(((LanraVia.Qmv.VecmapSettings)((LanraVia.Db.MapItem)mapitem).Vecmapsettings).RenderTheme);
        }

     /// <summary>
     /// A file that DbHelper.IsZipfile rejects gives false without being opened. Otherwise this
     /// only checks the archive through LoadZipSingleUnpack.
     /// </summary>
     static   public async Task<bool> ImportSimpleRt(string zipfile)
        {
            if (!LanraVia.Db.DbHelper.IsZipfile(zipfile))
                return false;

            using (FileStream fs = File.OpenRead(zipfile))
                return await LoadZipSingleUnpack(fs);
        }

        /// <summary>
        /// Expects one file, or two when simpleonly is false, in the root/Q903(180828)/Q903(180862)
        /// folder. If all of them exist they are returned without any download. Otherwise the user
        /// is asked, and declining returns null.
        /// </summary>
        public static async Task<List<string>> UpdateListImpl(bool simpleonly, ReportProgressDelegate progress)
        {
            string simplefile = Path.Combine(_renderThemeRoot, Wj.SJ0.Q903(180828), Wj.SJ0.Q903(180862), Wj.SJ0.Q903(180892));
            string fullfile = Path.Combine(_renderThemeRoot, Wj.SJ0.Q903(180828), Wj.SJ0.Q903(180862), Wj.SJ0.Q903(180952));

            var RT_files = new List<string>();
            RT_files.Add(simplefile);

            if (!simpleonly)
                RT_files.Add(fullfile);

            if (RT_files.TrueForAll(f => File.Exists(f)))
                return RT_files;

            string url = Wj.SJ0.Q903(180990);

            if (!Helper.MessageBoxShowYesNo(LanraVia.Localization.AppResources.QmvShpnotfoundDownload, null, MessageBoxDefaultButton.OK))
                return null;

            string zippath = Path.Combine(_renderThemeRoot, Path.Combine(Wj.SJ0.Q903(180828), Wj.SJ0.Q903(180862), Wj.SJ0.Q903(181096)));

            // File.Create replaces any earlier archive, and the stream is closed before the
            // existence check and the unpack.
            using (FileStream filestream = File.Create(zippath))
                await HelperWeb.DownloadFile(url, filestream, progress, true);

            if (!File.Exists(zippath))
                return null;

            if (!await PackageManager.UnpackAll(zippath, Path.GetDirectoryName(zippath), progress))
                return null;

            // The list is returned after a successful unpack without checking again that each
            // listed file now exists.
            return RT_files;
        }

    }
}
