using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A projection of the projections database: its number (EPSG code, 0 for one the user
    /// wrote) and its parameters (Source, proj4 text).
    /// </summary>
    public class ProjParams : IMark
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public int Number { get; set; }
        public string Source { get; set; }

        [Ignore]
        public string Summary { get; set; }
        [Ignore]
        public Links Links { get; set; }

        /// <summary>
        /// The parameter text.
        /// </summary>
        [Ignore]
        public string Value => Source;

        [Ignore]
        public ProjParams Clone => (ProjParams)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
