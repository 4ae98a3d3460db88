using System.Collections.Generic;
using System.Linq;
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
        private readonly List<IMark> _newMarks = new List<IMark>();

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

        /// <summary>
        /// The table is not stored (yet).
        /// </summary>
        [Ignore]
        public bool IsVirtual => Id == 0;

        /// <summary>
        /// The name, or the name of the datatype for a table without one.
        /// </summary>
        [Ignore]
        public string DisplayName => string.IsNullOrEmpty(Name) ? EnumsConsts.DatatypeToString(Datatype, true) : Name;

        /// <summary>
        /// Adds a new record to the table; SaveChanges writes it.
        /// </summary>
        public void AddNewMark(IMark a_mark)
        {
            a_mark.IdCat = Id;
            _newMarks.Add(a_mark);
        }

        /// <summary>
        /// Writes the records added since the last save into the standard database that holds
        /// the table (made with the table when missing).
        /// </summary>
        public void SaveChanges()
        {
            var db = DefaultDbs.StandardDbOf(this);
            if (db == null || _newMarks.Count == 0)
                return;
            Id = db.GetOrCreateCategorieId(Name, Datatype);
            foreach (var mark in _newMarks)
            {
                mark.IdCat = Id;
                db.SaveMark(mark);
            }
            _newMarks.Clear();
        }

        /// <summary>
        /// The records of the table in the standard database that holds it.
        /// </summary>
        public List<IMark> GetMarks()
        {
            var db = DefaultDbs.StandardDbOf(this);
            var cat = db?.GetCategories(Datatype).FirstOrDefault(c => c.Datatype == Datatype && c.Name == Name);
            return cat == null ? new List<IMark>() : db.GetMarks(cat);
        }
    }
}
