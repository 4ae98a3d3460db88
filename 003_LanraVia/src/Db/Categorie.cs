using SQLite;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A table of a database: the records of one datatype that share this category id (IdCat).
    /// The active table of a datatype receives new records.
    /// </summary>
    public class Categorie : IMark
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public string Name { get; set; }
        public string Info { get; set; }
        public eDatatypes Datatype { get; set; }
        public int Flags { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The number of records, filled in by whoever counted them.
        /// </summary>
        [Ignore]
        public int CountRecords { get; set; }

        [Ignore]
        public int IdCat { get => Id; set { } }
        [Ignore]
        public string Source { get; set; }
        [Ignore]
        public string Summary { get; set; }
        [Ignore]
        public Links Links { get; set; }

        [Ignore]
        public Categorie Clone => (Categorie)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
