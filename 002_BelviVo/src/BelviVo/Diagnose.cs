/*
 * Collects diagnostic events in memory and appends them to a log file, filtered by a level mask
 * set in the constructor. AddEvent assigns a type to untyped events from their text. It stores and
 * writes those that pass the mask, and may show a message box. GetAllMessages and HasEvents query
 * only the stored events, so anything the mask rejected is invisible to them.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Eto.Forms;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Diagnose;
namespace BelviVo
{
	public class Diagnose : IDiagnose
	{
		private Logging _log;
		private ConcurrentList<Event> _events;
		private EventType _logLevel;

		public string LogFile { get { return _log._file; } }

		public Diagnose()
		{
			_logLevel = EventType.Info | EventType.Warning | EventType.Error; // Disable debug for Windows build
			_log = new Logging("logfile.txt");
			_events = new ConcurrentList<Event>();
			// The startup events record the log file, assembly and system details once, at
			// construction.
			if (ToLog(EventType.Info))
			{
				((IDiagnose)this).AddEvent("Log file", EventType.Info, "Writing log file to:", false);
				((IDiagnose)this).AddEvent("App.AboutInfo", EventType.Info, HelperAssemblies.AllAssemblyInfos, false);
				((IDiagnose)this).AddEvent("App.AboutInfo", EventType.Info, QvxApp.AboutInfo, false);
				((IDiagnose)this).AddEvent("System info", EventType.Info, SystemInfo.Current().Summary(), false);
			}
		}
		private bool ToLog(EventType type) { return _logLevel.HasFlag(type); }

		void IDiagnose.AddEvent(string source, EventType eventType, string message, bool showMessageBox)
		{
			// Unknown events are classified by message text: "Error opening" becomes an Error and
			// forces a message box, "Warning" becomes a Warning, anything else becomes Info.
			if (eventType == EventType.Unknown)
			{
				if (message.ContainsCaseInvariant("Error opening"))
				{
					eventType = EventType.Error;
					showMessageBox = true;
				}
				else if (message.ContainsCaseInvariant("Warning"))
					eventType = EventType.Warning;
				else
					eventType = EventType.Info;
			}
			var ev = new Event(source, message, eventType);
			if (ToLog(eventType))
			{
				_events.Add(ev);
				_log.Ffe(ev.ToStringFull());
			}
			// The box is shown even when the level mask kept the event out of the log and the
			// list.
			if (showMessageBox)
			{
				MessageBoxType mesboxtype = MessageBoxType.Information;
				if (ev.EventType == EventType.Error) mesboxtype = MessageBoxType.Error;
				if (ev.EventType == EventType.Warning) mesboxtype = MessageBoxType.Warning;
				Helper.Message(ev.ToStringFull(), mesboxtype);
			}
		}
		string IDiagnose.GetAllMessages(EventType whichtype, string source)
		{
			// whichtype works as a flag mask and an empty source matches every source; results are
			// separated by a blank line.
			var events = _events.Where(q => whichtype.HasFlag(q.EventType) && (String.IsNullOrEmpty(source) || q.Source.EqualCaseInvariant(source)))
												  .Select(e => e.ToStringFull());
			return String.Join(Environment.NewLine + Environment.NewLine, events);
		}
		bool IDiagnose.HasEvents(EventType whichtype,string source)
		{
			// Unlike GetAllMessages, the type must match exactly and the source must match
			// case-insensitively.
			var events = _events.Where(e => e.EventType == whichtype && e.Source.EqualCaseInvariant(source));
			if (events == null) return false;
			return events.Count() > 0;
		}
	}
}
