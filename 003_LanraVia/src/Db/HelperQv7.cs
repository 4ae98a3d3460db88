using System.Collections.Generic;
using System.IO;
using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// Packages of maps kept with a backup of the databases.
    /// </summary>
    public static class HelperQv7
    {
        /// <summary>
        /// Packages can be restored: the home folder, where they are unpacked later, is known.
        /// </summary>
        public static bool TestOfficalMapPackages(out string a_error)
        {
            a_error = string.IsNullOrEmpty(Rootfolder.Root) || !Directory.Exists(Rootfolder.Root) ? "No home folder: " + Rootfolder.Root : null;
            return a_error == null;
        }

        /// <summary>
        /// Copies the package files into the folder (a file of the same name is numbered); the
        /// number of packages copied.
        /// </summary>
        public static int RestoreOfficialPackage(List<string> a_packages, string a_destPath, ReportProgressDelegate a_progress)
        {
            int count = 0;
            foreach (var package in a_packages)
            {
                try
                {
                    string target = HelperFiles.RenumberFileIfExist(Path.Combine(a_destPath, Path.GetFileName(package)), out _);
                    File.Copy(package, target);
                    a_progress?.Invoke(Path.GetFileName(target), eReportStatus.Successfull, 0);
                    count++;
                }
                catch (IOException ex)
                {
                    a_progress?.Invoke(ex.Message, eReportStatus.Error, 0);
                }
            }
            return count;
        }
    }
}
