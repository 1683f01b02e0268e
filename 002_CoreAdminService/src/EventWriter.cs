/*
 * Writes a failure to the event log as an error whose text is the operation description followed
 * by the exception details.
 */
using System;
using System.Diagnostics;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.WindowsService;

namespace CoreAdminService
{
	/// <summary>
	/// Schreibt Fehler mit Vorgangsbeschreibung ins EventLog.
	/// </summary>
	public class EventWriter
	{
		public static void WriteException(EventLog yEventLog, string yVorgang, Exception yEx)
		{
			// Wraps the exception and uses the ExceptionInfo overload, so both overloads produce
			// the same format.
			EventWriter.WriteException(yEventLog, yVorgang, new ExceptionInfo(yEx));
		}
		public static void WriteException(EventLog yEventLog, string yVorgang, ExceptionInfo yExInfo)
		{
			EventLogWriter.WriteError(yEventLog, string.Format("{0}:\r\n{1}", yVorgang, yExInfo));
		}
	}
}
