namespace LanraVia.Db
{
    public static class FileExtensions
    {
        /// <summary>
        /// The extension of the program's database files.
        /// </summary>
        public const string Wj = ".qvdb";
    }
}
