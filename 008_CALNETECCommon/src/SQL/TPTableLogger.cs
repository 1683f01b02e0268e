/*
 * Records which tables are used during a logger's lifetime, each with the stack trace at the
 * moment it was added. On Dispose it writes everything as one text block to its log channel. A
 * static switch read from the TPTableLoggerEnabled app setting reports whether table logging is
 * on.
 */
namespace CALNETEC.Common.SQL
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	
	using System.Configuration;
	using CALNETEC.Common.Exceptions;

	[Serializable()]
	public class TPTableLogger : CALNETEC.Common.MarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// NULL means the setting has not been read yet.
		/// </summary>
		private static CALNETEC.Common.XMLBoolean _tpTableLoggerEnabled = CALNETEC.Common.XMLBoolean.NULL;
		public static bool TPTableLoggerEnabled
		{
			get
			{
				// A missing or blank setting leaves NULL, so the setting is read again on every
				// access and reports false. A non-blank value is cached for good.
				if (_tpTableLoggerEnabled == XMLBoolean.NULL)
				{
					string s = System.Configuration.ConfigurationManager.AppSettings["TPTableLoggerEnabled"];
					if (!StringHelpers.IsNullOrEmptyTrimmed(s))
					{
						s = s.ToUpperInvariant();
						// Compared upper-cased, so "on", "True", "1" or "Enabled" turn logging on.
						// Any other text turns it off.
						if (s == "ON" || s == "TRUE" || s == "1" || s == "ENABLED")
						{
							_tpTableLoggerEnabled = CALNETEC.Common.XMLBoolean.True;
						}
						else
						{
							_tpTableLoggerEnabled = CALNETEC.Common.XMLBoolean.False;
						}
					}
				}
				return _tpTableLoggerEnabled == CALNETEC.Common.XMLBoolean.True;
			}
		}

		DebugLog.LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("TPTableLogger");
		string _startStackTrace = "";
		List<TPTableLoggerEntry> _entries = new List<TPTableLoggerEntry>();
		DateTime _startDate = System.DateTime.Now;

		public TPTableLogger() : base()
		{
			this._startStackTrace = CALNETEC.Common.Exceptions.ExceptionInfo.GetStackTrace();
		}

		/// <summary>
		/// Writes the report on each call, after base.Dispose. Entries appear in the order added,
		/// between begin and end timestamps given to the millisecond.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			using (StringWriter sw = new StringWriter())
			{
				sw.WriteLine("BEGIN OF TPTABLELOGGER {0:dd.MM.yyyy HH:mm:ss.fff}", _startDate);
				sw.WriteLine("START STACKTRACE:");
				foreach (string s in StringHelpers.SplitToLines(_startStackTrace))
				{
					sw.WriteLine("  {0}", s);
				}
				sw.WriteLine("USED TABLES:");
				foreach (TPTableLoggerEntry tle in _entries)
				{
					tle.WriteTo(sw);
				}
				sw.WriteLine("END OF TPTABLELOGGER {0:dd.MM.yyyy HH:mm:ss.fff}", System.DateTime.Now);
				DebugLog.WriteLine(_logChannel, sw.ToString());
			}
		}

		public string StartStackTrace
		{
			get
			{
				return _startStackTrace;
			}
		}

		public List<TPTableLoggerEntry> Entries
		{
			get
			{
				return _entries;
			}
		}

		/// <summary>
		/// Captures the caller's stack now. The same table name added twice gives two entries.
		/// </summary>
		public void AddTable(string yTableName)
		{
			_entries.Add(new TPTableLoggerEntry(yTableName));
		}
	}

	[Serializable()]
	public class TPTableLoggerEntry
	{
		private string _stackTrace;
		private string _tableName;

		public TPTableLoggerEntry(string yTableName)
		{
			this._tableName = yTableName;
			this._stackTrace = CALNETEC.Common.Exceptions.ExceptionInfo.GetStackTrace();
		}

		public string StackTrace
		{
			get
			{
				return _stackTrace;
			}
		}

		public string TableName
		{
			get
			{
				return _tableName;
			}
		}

		public void WriteTo(StringWriter yWriter)
		{
			// Table names are written upper-cased, each followed by its indented stack lines.
			yWriter.WriteLine("Table \"{0}\":", _tableName.ToUpperInvariant());
			foreach (string s in StringHelpers.SplitToLines(_stackTrace))
			{
				yWriter.WriteLine("  {0}", s);
			}
		}
	}
}
