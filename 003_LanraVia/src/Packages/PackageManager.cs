using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace LanraVia.Packages
{
    /// <summary>
    /// Installs, updates and removes packages.
    /// </summary>
    public partial class PackageManager
    {
        /// <summary>
        /// Where a package stands against its installed copy.
        /// </summary>
        public enum eNewPackageStatus
        {
            Unknown,
            NotPresent,
            Downloaded,
            InstallationAvailable,
            Installed,
            UpdateAvailable,
            UPDATE,
            OpenVariantExists
        }

        /// <summary>
        /// Extracts every entry of the zip file into the folder (keeping the entries' folders),
        /// reporting each entry; false when the zip cannot be read or the progress asks to stop.
        /// </summary>
        public static Task<bool> UnpackAll(string zipfile, string folder, ReportProgressDelegate progress)
        {
            return Task.Run(() =>
            {
                try
                {
                    string root = Path.GetFullPath(folder);
                    using (var zip = ZipFile.OpenRead(zipfile))
                    {
                        int done = 0;
                        foreach (var entry in zip.Entries)
                        {
                            string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                            if (!target.StartsWith(root, StringComparison.Ordinal))
                                continue;
                            if (progress != null && !progress(entry.FullName, eReportStatus.Progress, ++done * 100 / Math.Max(1, zip.Entries.Count)))
                                return false;
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(target);
                                continue;
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            entry.ExtractToFile(target, true);
                        }
                    }
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
                {
                    progress?.Invoke(ex.Message, eReportStatus.Error, 0);
                    return false;
                }
            });
        }
    }
}
