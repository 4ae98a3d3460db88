namespace LanraVia.Db
{
    /// <summary>
    /// A row of the metadata table of an MBTiles database.
    /// </summary>
    public class MapBoxMeta
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
