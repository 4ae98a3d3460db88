using System.Diagnostics;

namespace LanraVia.Db
{
    public static class Logger
    {
        /// <summary>
        /// Writes a line to the trace log: the source, a number and the message.
        /// </summary>
        public static void Write(LogLevel a_level, string a_source, int a_number, string a_message)
        {
            Trace.WriteLine(a_source + " " + a_number + " " + a_message, a_level.ToString());
        }
    }
}
