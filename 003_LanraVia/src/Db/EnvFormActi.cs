namespace LanraVia.Db
{
    public static class EnvFormActi
    {
        /// <summary>
        /// The sort column of the database column of the explorer's list.
        /// </summary>
        public const string Molt_NodesDatabase = "Database";
    }
}
