using System.IO;

namespace LanraVia.Files
{
    public static class HelperFiles
    {
        public static bool IsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>
        /// The file name, or when that file exists the first free one numbered "name (2).ext",
        /// "name (3).ext", ...; the message tells about the renaming.
        /// </summary>
        public static string RenumberFileIfExist(string file, out string message)
        {
            message = null;
            if (!File.Exists(file))
                return file;
            string dir = Path.GetDirectoryName(file) ?? "";
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file);
            int n = 2;
            string candidate;
            do
            {
                candidate = Path.Combine(dir, name + " (" + n++ + ")" + ext);
            }
            while (File.Exists(candidate));
            message = Path.GetFileName(file) + " exists, saved as " + Path.GetFileName(candidate);
            return candidate;
        }
    }
}
