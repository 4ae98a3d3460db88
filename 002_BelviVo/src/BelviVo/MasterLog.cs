using LanraVia.Diagnose;

namespace BelviVo
{
    /// <summary>
    /// Records the user's answers to questions in the diagnose log.
    /// </summary>
    public static class MasterLog
    {
        public enum EntryType
        {
            QuestionYesNo
        }

        public static void Insert(EntryType type, string text, int value, string more)
        {
            QvxApp.Diagnose?.AddEvent(type.ToString(), EventType.Info, text + ": " + value + more, false);
        }
    }
}
