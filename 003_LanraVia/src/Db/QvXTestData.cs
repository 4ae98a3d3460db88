namespace LanraVia.Db
{
    public class QvXTestData
    {
        public class SqliteContext
        {
            public class MyDatatabases
            {
                public class DbOperations
                {
                }
            }
        }
    }
}
