using LanraVia.Diagnose;

namespace BelviVo
{
    public partial class QvxApp
    {
        /// <summary>
        /// Writes an error to the diagnose log; before InitQv has created it, nothing is written.
        /// </summary>
        internal static void LogError(string message)
        {
            Diagnose?.AddEvent(nameof(QvxApp), EventType.Error, message, false);
        }
    }
}
