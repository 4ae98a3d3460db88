using System;
using System.Diagnostics;

namespace LanraVia.Db
{
    public static class Exceptions
    {
        /// <summary>
        /// Writes the exception to the trace log.
        /// </summary>
        public static void LogException(Exception a_exception)
        {
            Trace.TraceError(a_exception?.ToString());
        }
    }
}
