using System;
using System.Diagnostics;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Schreibt Einträge in ein EventLog; die Meldung wird mit den Argumenten formatiert, wenn welche gegeben sind.
	/// Ohne EventLog (null) wird nichts geschrieben, und ein Fehler beim Schreiben geht nur ins DebugLog.
	/// </summary>
	public static class EventLogWriter
	{
		public static void WriteEvent(EventLog yEventLog, EventLogEntryType yType, string yMessage)
		{
			if (yEventLog == null)
				return;
			try
			{
				yEventLog.WriteEntry(yMessage, yType);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("EventLogWriter: {0} ({1})", yMessage, ex.Message);
			}
		}

		private static void Write(EventLog yEventLog, EventLogEntryType yType, string yFormat, object[] yArgs)
		{
			WriteEvent(yEventLog, yType, yArgs == null || yArgs.Length == 0 ? yFormat : string.Format(yFormat, yArgs));
		}

		public static void WriteError(this EventLog yEventLog, string yFormat, params object[] yArgs)
		{
			Write(yEventLog, EventLogEntryType.Error, yFormat, yArgs);
		}

		public static void WriteWarning(this EventLog yEventLog, string yFormat, params object[] yArgs)
		{
			Write(yEventLog, EventLogEntryType.Warning, yFormat, yArgs);
		}

		public static void WriteInfo(this EventLog yEventLog, string yFormat, params object[] yArgs)
		{
			Write(yEventLog, EventLogEntryType.Information, yFormat, yArgs);
		}
	}

	/// <summary>
	/// Öffnet das EventLog yLogName mit der Quelle ySource und legt die Quelle an, wo sie fehlt; null, wo das nicht geht.
	/// </summary>
	public static class EventLogCreator
	{
		public static EventLog GetEventLog(string yLogName, string ySource)
		{
			try
			{
				if (!EventLog.SourceExists(ySource))
					EventLog.CreateEventSource(ySource, yLogName);
				return new EventLog(yLogName, ".", ySource);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("EventLogCreator: EventLog {0}/{1} nicht geöffnet ({2})", yLogName, ySource, ex.Message);
				return null;
			}
		}
	}
}
