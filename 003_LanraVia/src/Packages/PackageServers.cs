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
    }
}
