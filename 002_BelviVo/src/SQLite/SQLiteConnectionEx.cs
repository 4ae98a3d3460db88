namespace SQLite
{
    public class SQLiteConnectionEx : SQLiteConnection
    {
        public SQLiteConnectionEx(string a_databasePath, bool a_readOnly, bool a_create = false)
            : base(new SQLiteConnectionString(a_databasePath, (a_readOnly ? SQLiteOpenFlags.ReadOnly : SQLiteOpenFlags.ReadWrite) | (a_create ? SQLiteOpenFlags.Create : 0), true))
        {
        }

        private bool _autoClose;

        /// <summary>
        /// The connection closes itself when the program ends, so whoever opened it need not.
        /// </summary>
        public bool AutoClose
        {
            get => _autoClose;
            set
            {
                if (value == _autoClose)
                    return;
                _autoClose = value;
                if (value)
                    System.AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                else
                    System.AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
            }
        }

        private void OnProcessExit(object a_sender, System.EventArgs a_e)
        {
            Close();
        }

        /// <summary>
        /// The file was opened read-only.
        /// </summary>
        public bool IsReadOnly => SQLitePCL.raw.sqlite3_db_readonly(Handle, "main") == 1;

        /// <summary>
        /// The number of rows of the table, with a condition (SQL) if one is given.
        /// </summary>
        public int GetCounts(string a_table, string a_where = null)
        {
            string sql = "select count(*) from \"" + a_table + "\"";
            if (!string.IsNullOrEmpty(a_where))
                sql += " where " + a_where;
            return ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// The tables of the database.
        /// </summary>
        public System.Collections.Generic.List<TableItem> GetTables()
        {
            return Query<TableItem>("select name from sqlite_master where type = 'table'");
        }

        /// <summary>
        /// The rows of a query into objects of T, whose members are named as the columns.
        /// </summary>
        public System.Collections.Generic.List<T> QueryVec<T>(string a_sql, params object[] a_args) where T : new()
        {
            return Query<T>(a_sql, a_args);
        }

        /// <summary>
        /// One page of the rows of a query: a_count rows from row a_offset on.
        /// </summary>
        public System.Collections.Generic.List<T> Query<T>(string a_sql, bool a_throwOnEmpty, int a_offset, int a_count) where T : new()
        {
            var result = Query<T>(a_sql + " limit ? offset ?", a_count, a_offset);
            if (a_throwOnEmpty && result.Count == 0)
                throw SQLiteException.New(SQLite3.Result.NotFound, a_sql);
            return result;
        }

        /// <summary>
        /// Frees the space of deleted rows.
        /// </summary>
        public void VacuumDb()
        {
            Execute("vacuum");
        }
    }
}
