using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of interest of a POI layer, as kept in the layer's cache (by the key of the tile
    /// it was loaded for; OriginalId is its id at the source).
    /// </summary>
    public class PoiMark : IMark, IMarkStyle
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        [Indexed]
        public string TileKey { get; set; }
        [Unique]
        public long OriginalId { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }

        [Ignore]
        public string Summary { get; set; }
        [Ignore]
        public Links Links { get; set; }
        [Ignore]
        public MarkStyleEx MarkStyleEx { get; set; }

        /// <summary>
        /// The object the POI was made from (a vector map's POI...).
        /// </summary>
        [Ignore]
        public object Tag { get; set; }

        /// <summary>
        /// The POI as a waypoint to keep.
        /// </summary>
        [Ignore]
        public Waypoint ToWp => new Waypoint
        {
            Name = Name,
            Info = Info,
            Source = Source,
            Lat = Lat,
            Lon = Lon,
            Symbol = Symbol,
            Size1 = Size1,
            Size2 = Size2,
            Color1 = Color1,
            Color2 = Color2,
            Flagstyle = Flagstyle
        };

        [Ignore]
        public PoiMark Clone => (PoiMark)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
