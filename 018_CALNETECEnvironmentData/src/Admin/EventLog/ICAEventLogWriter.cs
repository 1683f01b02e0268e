/*
 * Writes event log entries at error, warning or info level, each with an optional category and
 * either plain text or a format string with arguments. The two WriteEventLogEntry overloads take
 * the level as a CAEventType instead of choosing it by method name.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.EventLog
{			
	public interface ICAEventLogWriter
	{
		void WriteEventLogError(string yCategory, string yFormat, params object[] yObjects);
		void WriteEventLogError(string yCategory, string yText);
		void WriteEventLogError(string yFormat, params object[] yObjects);
		void WriteEventLogError(string yText);
		void WriteEventLogWarning(string yCategory, string yFormat, params object[] yObjects);
		void WriteEventLogWarning(string yCategory, string yText);
		void WriteEventLogWarning(string yFormat, params object[] yObjects);
		void WriteEventLogWarning(string yText);
		void WriteEventLogInfo(string yCategory, string yFormat, params object[] yObjects);
		void WriteEventLogInfo(string yCategory, string yText);
		void WriteEventLogInfo(string yFormat, params object[] yObjects);
		void WriteEventLogInfo(string yText);
		// Neuer Ansatz
		void WriteEventLogEntry(string yCategory, CAEventType yEventType, string yText);
		void WriteEventLogEntry(CAEventType yEventType, string yText);
	}
}
