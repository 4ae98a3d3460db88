using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// The default table of each datatype: where new records go when the user does not choose a
    /// table. The choice is kept in the settings as the UID of the table by datatype.
    /// </summary>
    public static class DefaultTables
    {
        private static Func<Selection, Task> _onNewTable;

        /// <summary>
        /// The UIDs (relative path) of the default tables, by datatype.
        /// </summary>
        public static Dictionary<int, string> DefaultTablesUid { get; private set; } = new Dictionary<int, string>();

        public static IDbOperations DbOperations { get; private set; }

        /// <summary>
        /// Takes the kept choice and the databases; a_onNewTable is told of each table made here.
        /// </summary>
        public static void Init(Dictionary<int, string> a_defaultTablesUid, IDbOperations a_dbOperations, Func<Selection, Task> a_onNewTable)
        {
            DefaultTablesUid = a_defaultTablesUid ?? new Dictionary<int, string>();
            DbOperations = a_dbOperations;
            _onNewTable = a_onNewTable;
        }

        /// <summary>
        /// The default table of the datatype: the chosen one, or the table of the datatype in the
        /// database of the user's inputs (made if missing). Null without databases.
        /// </summary>
        public static CatEx GetDefaultTable(eDatatypes a_datatype)
        {
            if (DbOperations == null)
                return null;
            if (DefaultTablesUid.TryGetValue((int)a_datatype, out string text))
            {
                var uid = UID.Create(text, DbOperations);
                var vm = uid.IsValid ? DbOperations.OpenDatabase(uid.Path, false, a_datatype, true) : null;
                var cat = vm?.GetCategorie(uid.IdCat);
                if (cat != null)
                    return new CatEx(cat, vm);
            }
            var db = DbOperations.StandardDb(DefaultDbs.DbType.UserInputs);
            if (db == null)
                return null;
            var newcat = db.GetOrCreateCategorie(null, a_datatype, out bool isnew);
            var result = new CatEx(newcat, db);
            if (isnew)
                _onNewTable?.Invoke(new Selection(result));
            return result;
        }

        /// <summary>
        /// The menu text and the default table of the datatype; null when there is none.
        /// </summary>
        public static Tuple<string, IMarkEx> GetDefaultTableForMenu(eDatatypes a_datatype)
        {
            var table = GetDefaultTable(a_datatype);
            return table == null ? null : Tuple.Create(table.Viewmodel.Name + ": " + table.Mark.Name, (IMarkEx)table);
        }

        /// <summary>
        /// Makes the table (or the table of the record) the default table of its datatype, and
        /// the active table in its database. Returns the table.
        /// </summary>
        public static IMarkEx SetNewDefaultTable(IMarkEx a_markex)
        {
            var table = a_markex as CatEx ?? a_markex?.Parent() as CatEx;
            if (table?.Viewmodel == null)
                return a_markex;
            table.Viewmodel.SetActiveCategorie(table.Mark);
            DefaultTablesUid[(int)table.Datatype] = UID.Create(table).ToStringRelativePath(DbOperations);
            return table;
        }

        /// <summary>
        /// Records without a database get the default table of their datatype.
        /// </summary>
        public static void AssignDefaultViewmodelAndCat(Selection a_selection)
        {
            foreach (var m in a_selection.Where(m => m.Viewmodel == null))
            {
                var table = GetDefaultTable(m.Datatype);
                if (table == null)
                    continue;
                m.Viewmodel = table.Viewmodel;
                m.Mark.IdCat = table.Mark.Id;
            }
        }

        public static void AssignDefaultViewmodelAndCat(IMarkEx a_markex)
        {
            AssignDefaultViewmodelAndCat(new Selection(a_markex));
        }

        /// <summary>
        /// The records go to the destination: its table when it is a table of their datatype or a
        /// record of one, else the active table of their datatype in its database.
        /// </summary>
        public static void AssignViewmodelAndCat(Selection a_selection, Selection a_destination)
        {
            var vm = a_destination?.DestViewmodel;
            if (vm == null)
            {
                AssignDefaultViewmodelAndCat(a_selection);
                return;
            }
            var destcat = a_destination.DestCategorie;
            foreach (var m in a_selection)
            {
                m.Viewmodel = vm;
                m.Mark.IdCat = destcat != null && destcat.Datatype == m.Datatype ? destcat.Id : vm.GetOrCreateCategorie(m.Datatype).Id;
            }
        }
    }
}
