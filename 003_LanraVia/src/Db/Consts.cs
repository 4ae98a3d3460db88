namespace LanraVia.Db
{
    public static class Consts
    {
        public const string emptystring = "";

        /// <summary>
        /// The name of the folder that holds the qvd files of a connection.
        /// </summary>
        public const string cSpecialQvdFolderName = "Qvd";

        /// <summary>
        /// The search pattern of the program's database files.
        /// </summary>
        public const string QvdExension = "*" + FileExtensions.Wj;
    }
}
