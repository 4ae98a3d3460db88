using System;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Files
{
    /// <summary>
    /// The files of the current folder.
    /// </summary>
    public class FilesManager
    {
        public static FilesManager Instance { get; } = new FilesManager();

        /// <summary>
        /// Imports the vector marks of the .qlx files in the folder. The .qlx format is not part
        /// of the code, so this is not supported.
        /// </summary>
        public Task ImportVMarksFromQlxInCurrentDirectory(Vars a_folder)
        {
            throw new NotSupportedException(".qlx");
        }
    }
}
