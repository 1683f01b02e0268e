namespace CALNETEC.Environment.Data
{
	using System;
	using System.Linq;

	using CALNETEC.Common.Exceptions;
	using CALNETEC.Common.JLog;
	using CALNETEC.Security.Shared.Data;

	/// <summary>
	/// Klasse mit besonderer Behandlung für sicherheitsrelevante Exceptions.
	/// </summary>
	public class SecRelevantJLogLine : JLogLine
	{
		public SecRelevantJLogLine(string yLogLineName)
			: base(yLogLineName)
		{
		}

		/// <summary>
		/// Schreibt einen Logeintrag für gefangene Exceptions in die LogLine.
		/// </summary>
		/// <param name="yActionCode">Aktionskode.</param>
		/// <param name="yActionTextGetter">Funktion für den Abruf des Aktionstextes.</param>
		/// <param name="yListener">Ggf. ExceptionListener mit gefangenen Exceptions.</param>
		/// <param name="yHandled">Liefert true, wenn die Exception behandelt wurde und
		/// nicht an andere Behandler weiter gereicht werden sollte.</param>
		public override void HandleWriteEntryForException(
			string yActionCode, Func<string> yActionTextGetter, ExceptionListener yListener, ref bool yHandled)
		{
			// Only the first caught SecurityViolationException is logged, and only when no earlier
			// handler has claimed the exception.
			if (!yHandled)
			{
				// Bei sicherheitsrelevanten Exceptions werden separate Informationen ausgegeben.
				ExceptionInfo ex =
					(yListener?.GetCatchedExceptionInfosOfTypes(typeof(SecurityViolationException)))?.FirstOrDefault();
				if (ex != null)
				{
					JLogEntry je = new JLogEntry();
					je.Severity = JLogEntrySeverity.Info;
					je.Success = JLogEntrySuccess.None;
					je.ActionCode = yActionCode;
					je.Action =
						ex.MessageRecursive + "\r\n" + "Folgende Aktion wurde daher NICHT durchgeführt:" + "\r\n"
						+ yActionTextGetter();
					
					WriteLogEntry(je);
		
					// Marking it handled here stops the base class from writing a second, generic
					// error entry for the same exception.
					yHandled = true;
				}
			}

			// The base is always called, even when handled, so it sees the updated yHandled flag.
			base.HandleWriteEntryForException(yActionCode, yActionTextGetter, yListener, ref yHandled);
		}
	}
}
