using System.Threading.Tasks;

namespace LanraVia.Packages
{
    public static class PackageServers
    {
        /// <summary>
        /// The packages already in the program's data folder.
        /// </summary>
        public static QvFiles.Server LocalServer => new QvFiles.Server
        {
            Name = "Local",
            Type = QvFiles.Server.Types.Directory,
            Url = PlatformDependant.AppDataRootFolder
        };

        /// <summary>
        /// The list of files at the address.
        /// </summary>
        public static Task<QvFiles.FileList> DownloadQvFiles(this string a_url)
        {
            return new QvFiles().GetFiles(new QvFiles.Server { Url = a_url }, null);
        }
    }
}
