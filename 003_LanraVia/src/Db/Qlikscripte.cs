using System;

namespace LanraVia.Db
{
    public static class Qlikscripte
    {
        /// <summary>
        /// Writes a failure of an import into the log.
        /// </summary>
        public static void HandleError(Exception a_exception)
        {
            Logger.Write(LogLevel.Error, a_exception.Source ?? nameof(Qlikscripte), a_exception.HResult, a_exception.ToString());
        }
    }
}
