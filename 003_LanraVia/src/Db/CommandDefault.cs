namespace LanraVia.Db
{
    public class CommandDefault
    {
        private static readonly CommandDefault _instance = new CommandDefault();

        public static CommandDefault Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Saving is turned off for all records.
        /// </summary>
        public bool DisableAllSaveFunctions { get; set; }
    }
}
