namespace LanraVia.Db
{
    public static class Global
    {
        /// <summary>
        /// The main window of the program.
        /// </summary>
        public static Eto.Forms.Form MainForm => Eto.Forms.Application.Instance?.MainForm;
    }
}
