using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace BelviVo.Native
{
    public partial class FileSystem
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int CreateMutex(int securityAttributes, bool initialOwner, string name);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SHGetKnownFolderPath(
            [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
            uint dwFlags, IntPtr hToken, out string pszPath);

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void OpenFileLocation(string filePath)
        {
            if (File.Exists(filePath))
            {
                // /select opens the parent folder with the item highlighted; quotes keep paths
                // with spaces intact.
                string argument = "/select, \"" + filePath + "\"";

                Process.Start("explorer.exe", argument);
            }
            else if (Directory.Exists(filePath))
            {
                // A folder is also selected inside its parent rather than opened.
                string argument = "/select, \"" + filePath + "\"";

                Process.Start("explorer.exe", argument);
            }
            else
            {
                // Paths that exist as neither file nor folder throw, with the path appended on a
                // new line.
                var message = Encoding.prop08 + Environment.NewLine + filePath;

                throw new Exception(message);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetDownloadFolder()
        {
            string downloadFolder;
            // A folder id that is no GUID gives no folder, as a failing shell call does.
            if (!Guid.TryParse(Encoding.prop10, out Guid folderId))
                return null;
            // The HRESULT is not checked, so on failure the returned path may be null.
            int hr = SHGetKnownFolderPath(folderId, 0, IntPtr.Zero, out downloadFolder);

            return downloadFolder;
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void EnsureSingleApplicationInstance()
        {
            // The mutex handle is never closed, so it lives until the process ends; the name is
            // taken from Encoding.prop41.
            int mutexID = CreateMutex(0, true, Encoding.prop41);
        }


    }
}
