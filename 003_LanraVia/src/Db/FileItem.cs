using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// A file shown in the explorer: a database of a folder, or a file of a device or cloud
    /// storage (ExternalDataProvider). Source is its path.
    /// </summary>
    public class FileItem : IMark
    {
        public FileItem()
        {
        }

        public FileItem(FileProperties a_properties, IExternalDataProvider a_provider)
        {
            Properties = a_properties;
            ExternalDataProvider = a_provider;
        }

        public int Id { get; set; }
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public string Url { get; set; }
        public Links Links { get; set; }
        public FileProperties Properties { get; set; }
        public IExternalDataProvider ExternalDataProvider { get; set; }
        /// <summary>
        /// One of the program's standard databases.
        /// </summary>
        public bool IsStandardDb { get; set; }

        public FileItem Clone => (FileItem)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
