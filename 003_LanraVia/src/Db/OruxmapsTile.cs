namespace LanraVia.Db
{
    /// <summary>
    /// A row of the tiles table of an Oruxmaps map database.
    /// </summary>
    public class OruxmapsTile
    {
        public int x { get; set; }
        public int y { get; set; }
        public int z { get; set; }
        public byte[] image { get; set; }
    }
}
