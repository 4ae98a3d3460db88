namespace LanraVia.Db
{
    public class CommandOptions
    {
        private static readonly CommandOptions _instance = new CommandOptions();

        public static CommandOptions Instance()
        {
            return _instance;
        }

        /// <summary>
        /// The controls of the records are turned off (read only).
        /// </summary>
        public bool DisableAllControls { get; set; }
    }
}
