namespace SQLite
{
    public class SQLiteConnectionEx : SQLiteConnection
    {
        public SQLiteConnectionEx(string a_databasePath, bool a_readOnly, bool a_create = false)
            : base(new SQLiteConnectionString(a_databasePath, (a_readOnly ? SQLiteOpenFlags.ReadOnly : SQLiteOpenFlags.ReadWrite) | (a_create ? SQLiteOpenFlags.Create : 0), true))
        {
        }
    }
}
