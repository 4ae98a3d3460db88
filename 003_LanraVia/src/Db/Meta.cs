using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A value kept in a database under a key (version of the defaults, info text...).
    /// </summary>
    public class Meta
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// The value of the key, null when the database has none.
        /// </summary>
        public static string GetValue(ViewModel a_db, string a_key)
        {
            var conn = a_db.GetConenction();
            if (conn.GetTableInfo(nameof(Meta)).Count == 0)
                return null;
            return conn.Find<Meta>(a_key)?.Value;
        }

        public static void SetValue(ViewModel a_db, string a_key, string a_value)
        {
            var conn = a_db.GetConenction();
            conn.CreateTable<Meta>();
            conn.InsertOrReplace(new Meta { Key = a_key, Value = a_value });
        }
    }
}
