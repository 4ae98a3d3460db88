using System;
using System.IO;

namespace LanraVia.Db
{
    /// <summary>
    /// Paths kept in databases and settings are relative to the program's home folder, so the
    /// folder can move: "qvm:" and the path below the home folder.
    /// </summary>
    public static class Rootfolder
    {
        private const string Prefix = "qvm:";

        /// <summary>
        /// The home folder; set when the databases are opened.
        /// </summary>
        public static string Root { get; set; }

        /// <summary>
        /// The path as it is kept: relative to the home folder when it is below it.
        /// </summary>
        public static string ToQvmPath(string a_path)
        {
            if (string.IsNullOrEmpty(a_path) || string.IsNullOrEmpty(Root) || a_path.StartsWith(Prefix))
                return a_path;
            string root = Path.GetFullPath(Root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.IsPathRooted(a_path) || !Path.GetFullPath(a_path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return a_path;
            return Prefix + Path.GetFullPath(a_path).Substring(root.Length);
        }

        /// <summary>
        /// The path on this computer of a kept path.
        /// </summary>
        public static string ToRealPath(string a_path)
        {
            if (string.IsNullOrEmpty(a_path) || !a_path.StartsWith(Prefix))
                return a_path;
            return Path.Combine(Root ?? "", a_path.Substring(Prefix.Length));
        }
    }
}
