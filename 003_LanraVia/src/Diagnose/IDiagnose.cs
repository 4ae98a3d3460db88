namespace LanraVia.Diagnose
{
    public interface IDiagnose
    {
        /// <summary>
        /// The file the events are written to.
        /// </summary>
        string LogFile { get; }

        void AddEvent(string source, EventType eventType, string message, bool showMessageBox = false);

        string GetAllMessages(EventType whichtype, string source = null);

        bool HasEvents(EventType whichtype, string source);
    }
}
