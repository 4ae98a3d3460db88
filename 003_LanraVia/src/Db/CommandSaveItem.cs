namespace LanraVia.Db
{
    public class CommandSaveItem
    {
        private static readonly CommandSaveItem _instance = new CommandSaveItem();

        public static CommandSaveItem Instance()
        {
            return _instance;
        }

        /// <summary>
        /// A record was changed and is not saved yet.
        /// </summary>
        public bool Dirty { get; set; }
    }
}
