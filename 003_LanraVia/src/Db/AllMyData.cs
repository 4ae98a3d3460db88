using System.IO;
using LanraVia.Files;
using LanraVia.Localization;

namespace LanraVia.Db
{
    /// <summary>
    /// Where the package manager puts what it installs: the databases, the file operations and
    /// the home folder; and the texts and files of the package dialog.
    /// </summary>
    public class AllMyData
    {
        public AllMyData(IDbOperations a_dbOperations, IFileOperations a_fileOperations, string a_homeDir)
        {
            DbOperations = a_dbOperations;
            FileOperations = a_fileOperations;
            HomeDir = a_homeDir;
        }

        public IDbOperations DbOperations { get; }

        public IFileOperations FileOperations { get; }

        public string HomeDir { get; }

        /// <summary>
        /// The folder the packages are downloaded to and installed in (a folder for each).
        /// </summary>
        public string PackageRoot => BelviVo.QvxApp.PackageRoot;

        /// <summary>
        /// The style sheet of the package dialog among the core's resources.
        /// </summary>
        public const string DownloadControlCSS = "DownloadControl.css";

        /// <summary>
        /// The file the list of package servers and their files is kept in.
        /// </summary>
        public static string PackageFiles => Path.Combine(Rootfolder.Root ?? "", "PackageFiles.xml");

        /// <summary>
        /// The texts of the package dialog (resources; the key where there is none).
        /// </summary>
        public static class M
        {
            private static string Text(string a_key) => AppResources.ResourceManager.GetString(a_key, AppResources.Culture);

            public static class Globals
            {
                public static string CategoryTranslationAll => Text(nameof(CategoryTranslationAll));
                public static string Menuitem10 => Text(nameof(Menuitem10));
                public static string Menuitem10Icon => Text(nameof(Menuitem10Icon));
            }

            public static class Cell
            {
                public static string DescriptionItemCat => Text(nameof(DescriptionItemCat));
            }
        }
    }
}
