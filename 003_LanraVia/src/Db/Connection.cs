using LanraVia.Live.Cloud;

namespace LanraVia.Db
{
    /// <summary>
    /// A place where databases are kept: a local folder, an FTP server or a cloud storage. The
    /// user's connections are kept in the user settings. Source is the folder or address.
    /// </summary>
    public class Connection : IMark
    {
        public int Id { get; set; }
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public Links Links { get; set; }
        public ConnectionType Connectiontype { get; set; }
        public Providers Cloudprovider { get; set; }
        /// <summary>
        /// A connection of the program (the databases folder), which the user cannot remove.
        /// </summary>
        public bool Internal { get; set; }

        public bool IsCloudOrFtp => Connectiontype != ConnectionType.Folder;

        public Connection Clone => (Connection)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
