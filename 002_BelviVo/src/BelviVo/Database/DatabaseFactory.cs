namespace BelviVo.Database
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// How a database is opened.
        /// </summary>
        public enum Mode
        {
            ReadOnly
        }
    }
}
