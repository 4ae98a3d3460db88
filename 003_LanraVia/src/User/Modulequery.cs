using System.Collections.Generic;

namespace LanraVia.User
{
    /// <summary>
    /// A query of the licence server on the records of one table: the fields selected, the joined
    /// table and the conditions.
    /// </summary>
    public class Modulequery
    {
        /// <summary>
        /// The conditions of a query.
        /// </summary>
        public class Where
        {
            public List<EntryClause> Clauses { get; } = new List<EntryClause>();
        }

        /// <summary>
        /// 1 reads records; 0 (the default) saves the record that carries the query.
        /// </summary>
        public int Type { get; set; }

        public List<Ur> FieldsToSelect { get; set; } = new List<Ur>();

        public joins Joins { get; set; }

        public Where Filter { get; } = new Where();
    }
}
