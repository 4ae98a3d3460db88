using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace BelviVo.Native
{
    public partial class FileSystem
    {
        /// <summary>
        /// Shows a long text (such as an error report) in the program the system opens text files
        /// with; the text goes through a temporary file, not the command line.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void StartInfoProcessWithErrorWithoutCL(string message)
        {
            string file = Path.Combine(Path.GetTempPath(), "info_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");
            File.WriteAllText(file, message);
            Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
        }
    }
}
