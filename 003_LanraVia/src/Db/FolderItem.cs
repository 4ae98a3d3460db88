namespace LanraVia.Db
{
    /// <summary>
    /// A folder shown in the explorer; the top folder of a connection knows its connection.
    /// Source is its path.
    /// </summary>
    public class FolderItem : FileItem
    {
        public Connection Connection { get; set; }

        public new FolderItem Clone => (FolderItem)MemberwiseClone();
    }
}
