namespace LanraVia.Diagnose
{
    public interface IDiagnose
    {
        void AddEvent(string source, EventType eventType, string message, bool showMessageBox);

        string GetAllMessages(EventType whichtype, string source);

        bool HasEvents(EventType whichtype, string source);
    }
}
