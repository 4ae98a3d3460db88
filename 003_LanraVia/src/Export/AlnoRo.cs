using System;
using System.IO;

namespace LanraVia.Export
{
    public static class AlnoRo
    {
        /// <summary>
        /// The folder exports are saved to by default: "Export" in the program's data folder
        /// (or in the documents folder while that is not set).
        /// </summary>
        public static string ExportRoot => Path.Combine(
            string.IsNullOrEmpty(PlatformDependant.AppDataRootFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : PlatformDependant.AppDataRootFolder,
            "Export");
    }
}
