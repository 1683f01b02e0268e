namespace CALNETEC.Common.JLog
{
	using System;
	using System.IO;
	using System.Text;

	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Eine Zeile (Kategorie) des JLoggings, des Protokolls der sicherheits- und verwaltungsrelevanten
	/// Aktionen eines Dienstes. Die Einträge aller Zeilen eines Prozesses gehen in eine Datei pro Tag
	/// im mit SetDirectory festgelegten Verzeichnis, je Eintrag eine Zeile.
	/// Geschrieben wird nur, wenn UseJLogging gesetzt und ein Verzeichnis angegeben ist.
	/// </summary>
	public class JLogLine
	{
		private static string _directory = "";
		private static string _fileName = "JLog";
		private static bool _useJLogging = false;
		private static object _lockWrite = new object();

		private string _lineName;

		public JLogLine(string yLogLineName)
		{
			_lineName = yLogLineName;
		}

		/// <summary>
		/// Legt das Verzeichnis und den Namensanfang der Logdateien fest.
		/// </summary>
		public static void SetDirectory(string yDirectory, string yFileName)
		{
			_directory = yDirectory ?? "";
			_fileName = yFileName;
		}

		public static bool UseJLogging
		{
			get { return _useJLogging; }
			set { _useJLogging = value; }
		}

		/// <summary>
		/// true, wenn Einträge tatsächlich geschrieben werden; Aufrufer können sich dann das Zusammenstellen
		/// teurer Texte sparen.
		/// </summary>
		public bool ShouldWriteEntries
		{
			get { return _useJLogging && !string.IsNullOrEmpty(_directory); }
		}

		/// <summary>
		/// Schreibt einen Eintrag für eine erfolgreiche Aktion. Der Text wird nur abgerufen, wenn geschrieben wird.
		/// </summary>
		protected void WriteSuccessEntry(string yActionCode, Func<string> yActionTextGetter, Guid? yUserId = null, Guid? ySessionId = null)
		{
			if (!ShouldWriteEntries)
				return;

			JLogEntry je = new JLogEntry();
			je.Severity = JLogEntrySeverity.Info;
			je.Success = JLogEntrySuccess.Success;
			je.ActionCode = yActionCode;
			je.Action = yActionTextGetter();
			je.UserId = yUserId;
			je.SessionId = ySessionId;
			WriteLogEntry(je);
		}

		/// <summary>
		/// Schreibt einen Eintrag für eine fehlgeschlagene Aktion. Hat yListener Exceptions gefangen, schreibt
		/// HandleWriteEntryForException den Eintrag; sonst wird er mit dem Hinweis und den Vorgaben für
		/// Ausgang und Schwere (Fail, Error) geschrieben.
		/// </summary>
		protected void WriteFailEntry(string yActionCode, Func<string> yActionTextGetter, ExceptionListener yListener = null, string yFailHint = null,
			JLogEntrySuccess? ySuccessHint = null, JLogEntrySeverity? ySeverityHint = null, Guid? yUserId = null, Guid? ySessionId = null)
		{
			if (!ShouldWriteEntries)
				return;

			if (yListener != null && yListener.HasCatchedExceptions)
			{
				bool handled = false;
				HandleWriteEntryForException(yActionCode, yActionTextGetter, yListener, ref handled);
				if (handled)
					return;
			}

			JLogEntry je = new JLogEntry();
			je.Severity = ySeverityHint ?? JLogEntrySeverity.Error;
			je.Success = ySuccessHint ?? JLogEntrySuccess.Fail;
			je.ActionCode = yActionCode;
			je.Action = yActionTextGetter();
			if (!string.IsNullOrEmpty(yFailHint))
				je.Action += ": " + yFailHint;
			je.UserId = yUserId;
			je.SessionId = ySessionId;
			WriteLogEntry(je);
		}

		/// <summary>
		/// Schreibt einen Logeintrag für gefangene Exceptions in die LogLine.
		/// </summary>
		/// <param name="yActionCode">Aktionskode.</param>
		/// <param name="yActionTextGetter">Funktion für den Abruf des Aktionstextes.</param>
		/// <param name="yListener">Ggf. ExceptionListener mit gefangenen Exceptions.</param>
		/// <param name="yHandled">Liefert true, wenn die Exception behandelt wurde und
		/// nicht an andere Behandler weiter gereicht werden sollte.</param>
		public virtual void HandleWriteEntryForException(
			string yActionCode, Func<string> yActionTextGetter, ExceptionListener yListener, ref bool yHandled)
		{
			if (!yHandled && yListener != null && yListener.HasCatchedExceptions)
			{
				JLogEntry je = new JLogEntry();
				je.Severity = JLogEntrySeverity.Error;
				je.Success = JLogEntrySuccess.Fail;
				je.ActionCode = yActionCode;
				je.Action = yActionTextGetter() + "\r\n" + yListener.GetMessagesLinesOfCatchedExceptions(true);

				WriteLogEntry(je);

				yHandled = true;
			}
		}

		/// <summary>
		/// Hängt den Eintrag mit Zeitpunkt, Zeile und den Metadaten des aktuellen Remoting-Aufrufs an die
		/// Logdatei des Tages an. Fehler beim Schreiben gehen nur ins DebugLog.
		/// </summary>
		protected void WriteLogEntry(JLogEntry yEntry)
		{
			if (!ShouldWriteEntries)
				return;

			try
			{
				JLogMetaData md = JLogMetaData.GetCurrentMetaData();
				DateTime now = DateTime.Now;

				StringBuilder sb = new StringBuilder();
				sb.Append(now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t');
				sb.Append(_lineName).Append('\t');
				sb.Append(yEntry.Severity).Append('\t');
				sb.Append(yEntry.Success).Append('\t');
				sb.Append(yEntry.ActionCode).Append('\t');
				sb.Append(yEntry.UserId).Append('\t');
				sb.Append(yEntry.SessionId).Append('\t');
				sb.Append(md.ClientIPAddress).Append('\t');
				sb.Append(md.ClientWindowsUser).Append('\t');
				sb.Append(md.ClientEndPoint).Append('\t');
				sb.Append((yEntry.Action ?? "").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", " "));

				string filePath = Path.Combine(_directory, string.Format("{0}_{1:yyyyMMdd}.jlog", _fileName, now));
				lock (_lockWrite)
				{
					Directory.CreateDirectory(_directory);
					File.AppendAllText(filePath, sb.ToString() + "\r\n", Encoding.UTF8);
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("JLogLine {0}: Eintrag {1} konnte nicht geschrieben werden:\r\n{2}", _lineName, yEntry.ActionCode, new ExceptionInfo(ex));
			}
		}
	}
}
