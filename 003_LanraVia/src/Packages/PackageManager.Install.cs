using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia.Db;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Packages
{
    /// <summary>
    /// A package is a zip file; it is downloaded into the package folder and installed into a
    /// folder of its own there, beside the description (JSON) of the version installed.
    /// </summary>
    public partial class PackageManager : IDisposable
    {
        private readonly AllMyData _data;
        private readonly ReportProgressDelegate _progress;
        private ZipArchive _package;
        private string _packageFile;

        public PackageManager(AllMyData a_data, ReportProgressDelegate a_progress)
        {
            _data = a_data;
            _progress = a_progress;
        }

        /// <summary>
        /// The description of the opened package.
        /// </summary>
        public QvFiles.File Info { get; private set; }

        /// <summary>
        /// All files of the server's list, for the status of each.
        /// </summary>
        public List<QvFiles.File> AllFiles { get; set; } = new List<QvFiles.File>();

        /// <summary>
        /// The name of the server of the cloud; none unless it is set.
        /// </summary>
        public string ServerNameCloud { get; set; }

        private string FileName(string a_url) => Path.GetFileName(a_url?.Split('/').Last() ?? "");

        private string DownloadPath(string a_url) => Path.Combine(_data.PackageRoot, FileName(a_url));

        private string InstallPath(string a_url) => Path.Combine(_data.PackageRoot, Path.GetFileNameWithoutExtension(FileName(a_url)));

        /// <summary>
        /// Opens the package (a zip file); its description holds its name and file only, as no
        /// entry of a package is known to carry more.
        /// </summary>
        public Task OpenPackage(string a_file)
        {
            Dispose();
            _package = ZipFile.OpenRead(a_file);
            _packageFile = a_file;
            Info = new QvFiles.File { Name = Path.GetFileNameWithoutExtension(a_file), Url = a_file };
            return Task.CompletedTask;
        }

        /// <summary>
        /// Extracts the opened package into its folder and hands each file to the importer (if
        /// any); the number of files taken and a text about it.
        /// </summary>
        public async Task<Tuple<int, string>> UnpackFiles(Func<string, string, Task<bool>> a_importer, QvFiles.File a_qvfile)
        {
            string folder = InstallPath(string.IsNullOrEmpty(FileName(a_qvfile?.Url)) ? _packageFile : a_qvfile.Url);
            Directory.CreateDirectory(folder);
            if (!await UnpackAll(_packageFile, folder, _progress))
                return Tuple.Create(0, DbHelper.CountRecords(eDatatypes.Files, 0));
            int count = 0;
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                if (a_importer == null || await a_importer(file, string.Empty))
                    count++;
            }
            return Tuple.Create(count, DbHelper.CountRecords(eDatatypes.Files, count));
        }

        public void Dispose()
        {
            _package?.Dispose();
            _package = null;
        }

        /// <summary>
        /// Installed (or an update available when the server has a newer version), downloaded,
        /// another variant of the same name installed, or not present.
        /// </summary>
        public Task CheckPackageStatus(QvFiles.File a_file)
        {
            a_file.VersionInfo = eNewPackageStatus.NotPresent;
            if (string.IsNullOrEmpty(FileName(a_file.Url)))
                return Task.CompletedTask;
            string json = InstallPath(a_file.Url) + ".json";
            if (Directory.Exists(InstallPath(a_file.Url)))
            {
                var installed = File.Exists(json) ? JsonConvert.DeserializeObject<QvFiles.File>(File.ReadAllText(json)) : null;
                a_file.VersionInfo = a_file.NewestAsset != null && installed?.NewestAsset?.Version != a_file.NewestAsset.Version
                    ? eNewPackageStatus.UpdateAvailable : eNewPackageStatus.Installed;
            }
            else if (File.Exists(DownloadPath(a_file.Url)))
                a_file.VersionInfo = eNewPackageStatus.InstallationAvailable;
            else if (AllFiles.Any(f => f != a_file && f.Name == a_file.Name && !string.IsNullOrEmpty(FileName(f.Url)) && Directory.Exists(InstallPath(f.Url))))
                a_file.VersionInfo = eNewPackageStatus.OpenVariantExists;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Downloads the package into the package folder.
        /// </summary>
        public async Task DownloadQvfile(QvFiles.File a_file)
        {
            Directory.CreateDirectory(_data.PackageRoot);
            bool ok;
            using (var stream = File.Create(DownloadPath(a_file.Url)))
                ok = await HelperWeb.DownloadFile(a_file.Url, stream, _progress, false);
            if (ok)
                a_file.VersionInfo = eNewPackageStatus.Downloaded;
            else
                File.Delete(DownloadPath(a_file.Url));
        }

        /// <summary>
        /// Downloads the package and installs its files (the files are imported by the package
        /// importer).
        /// </summary>
        public async Task InstallOrUpdatePackage(QvFiles.File a_file)
        {
            await DownloadQvfile(a_file);
            if (a_file.VersionInfo != eNewPackageStatus.Downloaded)
                return;
            await OpenPackage(DownloadPath(a_file.Url));
            var unpacked = await UnpackFiles(null, a_file);
            Dispose();
            UpdateJson(a_file);
            _progress?.Invoke(unpacked.Item2, eReportStatus.CompleteSuccess, 0);
            await CheckPackageStatus(a_file);
        }

        /// <summary>
        /// Keeps the description of the package as the one installed.
        /// </summary>
        public void UpdateJson(QvFiles.File a_file)
        {
            Directory.CreateDirectory(_data.PackageRoot);
            File.WriteAllText(InstallPath(a_file.Url) + ".json", JsonConvert.SerializeObject(a_file, Formatting.Indented));
        }

        /// <summary>
        /// The maps of the data sources whose files lie in the package's folder.
        /// </summary>
        public Task<List<IMarkEx>> GetInstalledMarkex(string a_url)
        {
            string folder = Path.GetFullPath(InstallPath(a_url)) + Path.DirectorySeparatorChar;
            var db = _data.DbOperations.StandardDb(DefaultDbs.DbType.DataSources);
            var result = new List<IMarkEx>();
            if (db == null)
                return Task.FromResult(result);
            foreach (var cat in db.GetCategories(eDatatypes.Map))
            {
                result.AddRange(db.GetMarks(cat).OfType<MapItem>()
                    .Where(m => !string.IsNullOrEmpty(m.Url) && Path.GetFullPath(Rootfolder.ToRealPath(m.Url)).StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                    .Select(m => (IMarkEx)new MapEx(m, db)));
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// Deletes the installed files of the package and its download; the error, empty when
        /// there is none.
        /// </summary>
        public string DeleteFiles(string a_url)
        {
            if (string.IsNullOrEmpty(FileName(a_url)))
                return string.Empty;
            try
            {
                if (Directory.Exists(InstallPath(a_url)))
                    Directory.Delete(InstallPath(a_url), true);
                File.Delete(InstallPath(a_url) + ".json");
                File.Delete(DownloadPath(a_url));
                return string.Empty;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Loads the preview image of the file.
        /// </summary>
        public async Task GetRelatedFilestream(QvFiles.File a_file)
        {
            if (string.IsNullOrEmpty(a_file.Thumbnail) || a_file.ThumbnailImage != null)
                return;
            using (var stream = new MemoryStream())
            {
                if (await HelperWeb.DownloadFile(a_file.Thumbnail, stream, null, false))
                    a_file.ThumbnailImage = stream.ToArray();
            }
        }

        /// <summary>
        /// The page of the file's data set (its manual); null if it has none.
        /// </summary>
        public object GetQidDataset(QvFiles.File a_file)
        {
            return string.IsNullOrEmpty(a_file.Manual) ? null : a_file.Manual;
        }
    }
}
