/*
 * Four static classes carry the same six WriteLine overloads as DebugLog and differ only in the
 * level mark they pass to DebugLog.Append, which buffers one timestamped line for the file of the
 * given channel. Every overload checks DebugLog.DoLogging first, so nothing is converted or
 * formatted while logging is off. The buffered lines reach disk only through DebugLog.Flush,
 * whether called directly, by its once-a-second timer or at process exit.
 */
using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Debugausgaben der Stufe Info ins <see cref="DebugLog"/> (Zeilen mit "I ").
	/// </summary>
	public static class DebugLogI
	{
		/// <summary>
		/// Append puts this mark between the thread column and the text, so thread 12 writing
		/// "Start" gives "[ 12] I Start" after the timestamp; the trailing space keeps the text
		/// apart from the mark.
		/// </summary>
		private const string LEVEL = "I ";

		public static void WriteLine(object yObj)
		{
			// Convert.ToString turns a null object into an empty string, so a null value still
			// logs a line with only the prefix.
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(string yMsg)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, yMsg);
		}
		/// <summary>
		/// A null channel gives the main file "&lt;Programm&gt;.log"; any other channel gives
		/// "&lt;Programm&gt;.&lt;Channel&gt;.log".
		/// </summary>
		public static void WriteLine(DebugLog.LogChannel yCh, object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yText)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, yText);
		}
		public static void WriteLine(string yFormat, params Object[] yPars)
		{
			// DebugLog.Format returns yFormat unchanged when no parameters are passed, so braces
			// in such a message are written literally and not parsed as placeholders.
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, DebugLog.Format(yFormat, yPars));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, DebugLog.Format(yFormat, yPars));
		}
	}

	/// <summary>
	/// Debugausgaben der Stufe Performance ins <see cref="DebugLog"/> (Zeilen mit "P ").
	/// </summary>
	public static class DebugLogP
	{
		/// <summary>
		/// Same overloads as DebugLogI, with the mark "P " for performance lines.
		/// </summary>
		private const string LEVEL = "P ";

		public static void WriteLine(object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(string yMsg)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, yMsg);
		}
		public static void WriteLine(DebugLog.LogChannel yCh, object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yText)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, yText);
		}
		public static void WriteLine(string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, DebugLog.Format(yFormat, yPars));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, DebugLog.Format(yFormat, yPars));
		}
	}

	/// <summary>
	/// Debugausgaben der Stufe Warnung ins <see cref="DebugLog"/> (Zeilen mit "W ").
	/// </summary>
	public static class DebugLogW
	{
		/// <summary>
		/// Same overloads as DebugLogI, with the mark "W " for warnings.
		/// </summary>
		private const string LEVEL = "W ";

		public static void WriteLine(object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(string yMsg)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, yMsg);
		}
		public static void WriteLine(DebugLog.LogChannel yCh, object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yText)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, yText);
		}
		public static void WriteLine(string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, DebugLog.Format(yFormat, yPars));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, DebugLog.Format(yFormat, yPars));
		}
	}

	/// <summary>
	/// Debugausgaben der Stufe Fehler ins <see cref="DebugLog"/> (Zeilen mit "E ").
	/// </summary>
	public static class DebugLogE
	{
		/// <summary>
		/// Same overloads as DebugLogI, with the mark "E " for errors; DataHelpers and
		/// DirectoryHelper log caught exceptions through this class.
		/// </summary>
		private const string LEVEL = "E ";

		public static void WriteLine(object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(string yMsg)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, yMsg);
		}
		public static void WriteLine(DebugLog.LogChannel yCh, object yObj)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, Convert.ToString(yObj));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yText)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, yText);
		}
		public static void WriteLine(string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(null, LEVEL, DebugLog.Format(yFormat, yPars));
		}
		public static void WriteLine(DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
		{
			if (DebugLog.DoLogging) DebugLog.Append(yCh, LEVEL, DebugLog.Format(yFormat, yPars));
		}
	}
}
