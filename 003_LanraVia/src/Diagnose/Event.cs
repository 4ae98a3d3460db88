using System;
using System.Globalization;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// A logged event: when, from where, how severe and what.
    /// </summary>
    public class Event
    {
        public Event(string source, string message, EventType eventType)
        {
            Source = source;
            Message = message;
            EventType = eventType;
            Time = DateTime.Now;
        }

        public DateTime Time { get; }

        public string Source { get; }

        public string Message { get; }

        public EventType EventType { get; }

        /// <summary>
        /// "2024-05-01 12:00:00 Error Source: message".
        /// </summary>
        public string ToStringFull()
        {
            return Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + EventType + " " + Source + ": " + Message;
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
