using System.IO;
using LanraVia.Files;

namespace LanraVia.Db
{
    public static class FileAssist
    {
        /// <summary>
        /// Copies the file into the folder under its name (numbered when the name is taken); the
        /// path of the copy.
        /// </summary>
        public static string Copy(string a_file, string a_folder)
        {
            Directory.CreateDirectory(a_folder);
            string target = HelperFiles.RenumberFileIfExist(Path.Combine(a_folder, Path.GetFileName(a_file)), out _);
            File.Copy(a_file, target);
            return target;
        }
    }
}
