namespace LanraVia.Db
{
    public class CommandNewItem
    {
        private static readonly CommandNewItem _instance = new CommandNewItem();

        public static CommandNewItem Instance()
        {
            return _instance;
        }

        /// <summary>
        /// A new record was changed and is not saved yet.
        /// </summary>
        public bool Dirty { get; set; }
    }
}
