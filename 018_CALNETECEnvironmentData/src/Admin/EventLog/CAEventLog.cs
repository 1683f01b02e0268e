/*
 * Records admin event-log entries through one static provider that has to be registered before a
 * write can reach the log. Every public Write method is a thin wrapper that fixes the event type,
 * the source type, or both, and forwards to the ten-argument WriteEntry. Where the caller gives no
 * category, user, workstation or session, the wrappers fill in an empty string or Guid.Empty. That
 * last overload stamps the entry with the local time and hands it to the provider's event-log
 * manager. Any failure in that call, including a provider that was never set, goes to debug output
 * and does not reach the caller.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;

namespace CALNETEC.Environment.Data.Admin.EventLog
{
	/// <summary>
	/// Zum Schreiben der Eventlog-Einträge, dies wird vom CAApplicationData
	/// aus bei Loggin-Änderungen zur Verfügung gestellt.
	/// </summary>
	public class CAEventLog
	{
		/// <summary>
		/// Shared by all static writers and by every instance. It stays null until
		/// SetEventLogManagerProvider runs, and while it is null, writes only produce a debug
		/// message.
		/// </summary>
		static ICAEventlogManagerProvider _eventlogManagerProvider;

		/// <summary>
		/// Muss rein statisch von einer Klasse gesetzt werden, die Zugriff auf die DAL hat (CAApplicationData)
		/// </summary>
		/// <param name="yProvider"></param>
		public static void SetEventLogManagerProvider(ICAEventlogManagerProvider yProvider)
		{
			// Replaces any earlier provider. Passing null disconnects writing again, because both
			// Connected and WriteEntry read this field.
			_eventlogManagerProvider = yProvider;
		}

		/// <summary>
		/// Lets callers check before writing. False means WriteEntry would hit a null access, catch
		/// it, and only print a debug line.
		/// </summary>
		public static bool Connected
		{
			get { return _eventlogManagerProvider != null; }
		}

		DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("EventLog");

		/// <summary>
		/// The database overloads use DataBase as the source type and the database unique name as
		/// the source name, and the forms without a category pass an empty string. Example:
		/// WriteDBWarning("Timeout", "Main") becomes WriteEntry("Timeout", Warning, "", DataBase,
		/// "Main"), and from there the ten-argument form with three Guid.Empty ids and two empty
		/// names.
		/// </summary>
		static public void WriteDBError(string yText, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Error, "", CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBError(string yText, string yCategory, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Error, yCategory, CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBWarning(string yText, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Warning, "", CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBWarning(string yText, string yCategory, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Warning, yCategory, CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBInfo(string yText, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Info, "", CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBInfo(string yText, string yCategory, string yDBUniqueName)
		{
			WriteEntry(yText, CAEventType.Info, yCategory, CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBEntry(string yText, CAEventType yEventType, string yDBUniqueName)
		{
			WriteEntry(yText, yEventType, "", CAEventSourceType.DataBase, yDBUniqueName);
		}
		static public void WriteDBEntry(string yText, CAEventType yEventType, string yCategory, string yDBUniqueName)
		{
			WriteEntry(yText, yEventType, yCategory, CAEventSourceType.DataBase, yDBUniqueName);
		}

		/// <summary>
		/// Same pattern as the database group, with Core as the source type and the caller's core
		/// name as the source name.
		/// </summary>
		static public void WriteCoreError(string yText, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Error, "", CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreError(string yText, string yCategory, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Error, yCategory, CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreWarning(string yText, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Warning, "", CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreWarning(string yText, string yCategory, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Warning, yCategory, CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreInfo(string yText, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Info, "", CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreInfo(string yText, string yCategory, string yCoreName)
		{
			WriteEntry(yText, CAEventType.Info, yCategory, CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreEntry(string yText, CAEventType yEventType, string yCoreName)
		{
			WriteEntry(yText, yEventType, "", CAEventSourceType.Core, yCoreName);
		}
		static public void WriteCoreEntry(string yText, CAEventType yEventType, string yCategory, string yCoreName)
		{
			WriteEntry(yText, yEventType, yCategory, CAEventSourceType.Core, yCoreName);
		}

		/// <summary>
		/// The CoreAdmin overloads take no source name and always pass the literal CoreAdmin, so
		/// all such entries share one fixed source name.
		/// </summary>
		static public void WriteCoreAdminError(string yText)
		{
			WriteEntry(yText, CAEventType.Error, "", CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminError(string yText, string yCategory)
		{
			WriteEntry(yText, CAEventType.Error, yCategory, CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminWarning(string yText)
		{
			WriteEntry(yText, CAEventType.Warning, "", CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminWarning(string yText, string yCategory)
		{
			WriteEntry(yText, CAEventType.Warning, yCategory, CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminInfo(string yText)
		{
			WriteEntry(yText, CAEventType.Info, "", CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminInfo(string yText, string yCategory)
		{
			WriteEntry(yText, CAEventType.Info, yCategory, CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminEntry(string yText, CAEventType yEventType)
		{
			WriteEntry(yText, yEventType, "", CAEventSourceType.CoreAdmin, "CoreAdmin");
		}
		static public void WriteCoreAdminEntry(string yText, CAEventType yEventType, string yCategory)
		{
			WriteEntry(yText, yEventType, yCategory, CAEventSourceType.CoreAdmin, "CoreAdmin");
		}

		/// <summary>
		/// Generic overloads in which the caller chooses the source type and the source name; only
		/// the event type is fixed by the method chosen.
		/// </summary>
		static public void WriteError(string yText, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Error, "", ySourceType, ySourceName);
		}
		static public void WriteError(string yText, string yCategory, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Error, yCategory, ySourceType, ySourceName);
		}
		static public void WriteWarning(string yText, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Warning, "", ySourceType, ySourceName);
		}
		static public void WriteWarning(string yText, string yCategory, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Warning, yCategory, ySourceType, ySourceName);
		}
		static public void WriteInfo(string yText, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Info, "", ySourceType, ySourceName);
		}
		static public void WriteInfo(string yText, string yCategory, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, CAEventType.Info, yCategory, ySourceType, ySourceName);
		}
		/// <summary>
		/// The missing category becomes the empty string, not null.
		/// </summary>
		static public void WriteEntry(string yText, CAEventType yEventType, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, yEventType, "", ySourceType, ySourceName);
		}
		/// <summary>
		/// Fills the user, workstation and session ids with Guid.Empty and both names with empty
		/// strings, so entries written through the shorter overloads carry no identity context.
		/// </summary>
		static public void WriteEntry(string yText, CAEventType yEventType, string yCategory, CAEventSourceType ySourceType, string ySourceName)
		{
			WriteEntry(yText, yEventType, yCategory, ySourceType, ySourceName, Guid.Empty, "", Guid.Empty, "", Guid.Empty);
		}
		/// <summary>
		/// The only method that talks to the provider; every other Write method ends here.
		/// </summary>
		static public void WriteEntry(string yText, CAEventType yEventType, string yCategory, CAEventSourceType ySourceType, string ySourceName, 
			Guid yUserID, string yUserName, Guid yWorkstationID, string yWorkstationName, Guid ySessionID)
		{
			// The timestamp is DateTime.Now, the local clock at the moment of this call, not a
			// time supplied by the caller.
			CAEventLogEntry e = new CAEventLogEntry(DateTime.Now, ySourceType, ySourceName, yEventType, yCategory, yText
				, yUserID, yUserName, yWorkstationID, yWorkstationName, ySessionID);
			// AddEntry receives this listener and the catch below adds to it as well, so the
			// single check afterwards covers errors reported by AddEntry and errors thrown out of
			// it.
			ExceptionListener el = new ExceptionListener("WriteEntry");
			try
			{
				// If no provider has been registered, this dereference throws, and the catch below
				// records the exception.
				_eventlogManagerProvider.EventLogManager.AddEntry(e, el);
			}
			catch(Exception exc)
			{
				el.AddExceptionInfo(new ExceptionInfo(exc));
			}
			// Errors are never rethrown to the caller. The lost entry is written to the debug log
			// together with the collected exception details.
			if(el.HasCatchedExceptions)
			{
				DebugLog.WriteLine("Fehler beim Schreiben eines EventLog-Eintrags:\r\n{0}\r\nEintrag:{1}", el, e);
			}
		}
	}
}
