using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder shown in the explorer; the top folder of a connection knows its connection.
    /// Source is its path.
    /// </summary>
    public class FolderItem : IMark
    {
        public int Id { get; set; }
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public Links Links { get; set; }
        public FileProperties Properties { get; set; }
        public Connection Connection { get; set; }

        public FolderItem Clone => (FolderItem)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
