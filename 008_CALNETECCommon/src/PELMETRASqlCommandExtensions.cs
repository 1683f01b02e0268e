/*
 * Wraps each SqlCommand execute call so that it gets a running number and, when extended SQL
 * debugging is on, a log entry before and after it runs. The entry before the call is a script: a
 * DECLARE and a SET line for each parameter, then the timeout, command type, transaction isolation
 * level and command text. InternExecute runs the wrapped call and times it with a stopwatch. For
 * the Async overloads the returned task is not awaited, so no return line is written for them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace CALNETEC.Common
{
	public static class PELMETRASqlCommandExtensions
	{
		#region Logging/Debugging

		/// <summary>
		/// Shared by all threads; Interlocked gives each command a distinct number even under
		/// concurrent calls.
		/// </summary>
		internal static long _commandCounter = 0;
		internal static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("AdvSqlDebugging");

		/// <summary>
		/// Only logs and does not execute; the caller name is blank, so the header reads "--
		/// Command [n]".
		/// </summary>
		public static void E2XHandleExtendedDebugging(this SqlCommand yCmd)
		{
			InternHandleExtendedDebugging(yCmd, "");
		}

		private static long InternHandleExtendedDebugging(SqlCommand yCmd, string yCaller)
		{
			// Counted before the flag check, so numbers keep increasing while logging is off.
			long cmdNo = Interlocked.Increment(ref _commandCounter);

			if (SQL.SqlExtendedDebugging.ExtendedDebuggingActive)
			{
				using (var sw = new StringWriter())
				{
					sw.WriteLine($"--{yCaller} Command [{cmdNo}] gestartet {DateTime.Now:dd.MM.yyyy HH:mm:ss.fff}");
					sw.WriteLine($"--{yCmd.Parameters.Count} Parameter:");

					// Parameterdeklarationen
					foreach (SqlParameter par in yCmd.Parameters)
					{
						DebugOutputParameter(par, sw);
					}

					// Kommandotext
					sw.WriteLine("--Command:");
					sw.WriteLine($"--Timeout: {yCmd.CommandTimeout} s");
					sw.WriteLine($"--CmdType: {yCmd.CommandType}");
					// A command without a transaction logs "<keine>".
					sw.WriteLine("--Transaction: " + (yCmd.Transaction?.IsolationLevel.ToString() ?? "<keine>"));
					sw.WriteLine(yCmd.CommandText);
					DebugLogP.WriteLine(_logChannel, sw.ToString());
				}
			}
			return cmdNo;
		}

		private static void DebugOutputParameter(SqlParameter yPar, StringWriter ySW)
		{
			ySW.Write("DECLARE " + yPar.ParameterName + " AS ");
			// A UDT parameter is declared with its TypeName, since its SqlDbType would only read
			// "Udt".
			if (yPar.SqlDbType == SqlDbType.Udt)
				ySW.Write(yPar.TypeName ?? "");
			else
				ySW.Write(yPar.SqlDbType.ToString() ?? "");

			// Only these types get a length or precision suffix, e.g. NVarChar with Size 50 gives
			// "DECLARE @p AS NVarChar(50)" and Decimal 18/2 gives "(18,2)".
			switch (yPar.SqlDbType)
			{
				case SqlDbType.Binary:
				case SqlDbType.Char:
				case SqlDbType.Image:
				case SqlDbType.NChar:
				case SqlDbType.NVarChar:
				case SqlDbType.VarBinary:
				case SqlDbType.VarChar:
					AppendSize();
					break;
				case SqlDbType.Decimal:
					AppendPrecisionScale();
					break;
			}
			ySW.WriteLine();

			// spezielle Bereiche:
			void AppendSize() {
				ySW.Write($"({yPar.Size})");
			}

			void AppendPrecisionScale() {
				ySW.Write($"({yPar.Precision},{yPar.Scale})");
			}

			// der echte Wert:
			string sValue = "";
			bool bUseQuotes = true;
			// Yields a text only for some integer parameters and clears bUseQuotes for every
			// integer type.
			sValue = TryDetermineValueSchreibweise(yPar, ref bUseQuotes);

			// An empty or whitespace result falls back to the SqlValue text, or to an empty string
			// when SqlValue is null.
			if (StringHelpers.IsNullOrEmptyTrimmed(sValue))
				sValue = yPar.SqlValue?.ToString() ?? "";

			// E.g. an NVarChar value abc is written as 'abc', while an Int value 5 stays 5.
			if (bUseQuotes)
				sValue = "'" + sValue + "'";

			ySW.Write("SET " + yPar.ParameterName + " = " + sValue);
			ySW.WriteLine();
			ySW.WriteLine();
		}

		private static string TryDetermineValueSchreibweise(SqlParameter yPar, ref bool yUseQuotes)
		{
			string sValue = "";
			switch (yPar.SqlDbType)
			{
				case SqlDbType.Int:
				case SqlDbType.SmallInt:
				case SqlDbType.TinyInt:
				case SqlDbType.BigInt:
					yUseQuotes = false;
					// Only when SqlValue is null is an enum Value written as its number through
					// the "d" format, e.g. a member with value 3 gives 3.
					if (yPar.SqlValue == null)
					{
						if (yPar.Value is Enum enumValue)
						{
							sValue = System.Enum.Format(enumValue.GetType(), enumValue, "d");
						}

					}
					break;
			}
			return sValue;
		}
		#endregion

		#region Dispatchmethoden (damit auch gutes Logging für asycn-Zweig d

		// Mit avTemplate 299
		private static T InternExecute<T>(SqlCommand yCmd, Func<T> yCmdFunc, [CallerMemberName] string yCaller = "")
		{
			// The same number appears in the start and return lines, so the two entries of one
			// command can be matched.
			long cmdNo = InternHandleExtendedDebugging(yCmd, yCaller);

			var sw = new System.Diagnostics.Stopwatch();
			sw.Start();
			try
			{
				// For the Async overloads this returns the task as soon as it is created, so the
				// stopwatch does not cover the database work.
				return yCmdFunc();
			}
			finally
			{
				sw.Stop();
				// yCaller is the calling method's name through CallerMemberName, so the Async
				// wrappers skip this line.
				if (SQL.SqlExtendedDebugging.ExtendedDebuggingActive && !yCaller.EndsWith ("Async"))
					DebugLogP.WriteLine(_logChannel, $"--{yCaller} Command [{cmdNo}] kehrt zurück nach {1.0d * sw.ElapsedMilliseconds /1000.0:#,##0.000} s");
			}
		}
		#endregion

		#region Logging für die Ausführungsmethoden
		public static object E2XExecuteScalar(this SqlCommand yCmd)             // Mit avTemplate 002 Resultmethoden
		{
			// The lambda defers the call until InternExecute has logged the command and started
			// the stopwatch.
			return InternExecute(yCmd, () => yCmd.ExecuteScalar());
		}

		public static Task<object> E2XExecuteScalarAsync(this SqlCommand yCmd)             // Mit avTemplate 003 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteScalarAsync());
		}

		public static Task<object> E2XExecuteScalarAsync(this SqlCommand yCmd, CancellationToken yToken)      // Mit avTemplate 004 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteScalarAsync(yToken));
		}

		public static int E2XExecuteNonQuery(this SqlCommand yCmd)               // Mit avTemplate 002 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteNonQuery());
		}

		public static Task<int> E2XExecuteNonQueryAsync(this SqlCommand yCmd)               // Mit avTemplate 003 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteNonQueryAsync());
		}

		public static Task<int> E2XExecuteNonQueryAsync(this SqlCommand yCmd, CancellationToken yToken)        // Mit avTemplate 004 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteNonQueryAsync(yToken));
		}

		public static SqlDataReader E2XExecuteReader(this SqlCommand yCmd)         // Mit avTemplate 005 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReader());
		}

		public static SqlDataReader E2XExecuteReader(this SqlCommand yCmd, CommandBehavior yBehavior)     // Mit avTemplate 006 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReader(yBehavior));
		}

		public static Task<SqlDataReader> E2XExecuteReaderAsync(this SqlCommand yCmd)         // Mit avTemplate 007 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReaderAsync());
		}

		public static Task<SqlDataReader> E2XExecuteReaderAsync(this SqlCommand yCmd, CommandBehavior yBehavior)   // Mit avTemplate 008 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReaderAsync(yBehavior));
		}

		public static Task<SqlDataReader> E2XExecuteReaderAsync(this SqlCommand yCmd, CancellationToken yToken)          // Mit avTemplate 009 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReaderAsync(yToken));
		}

		public static Task<SqlDataReader> E2XExecuteReaderAsync(this SqlCommand yCmd, CommandBehavior yBehavior, CancellationToken yToken)      // Mit avTemplate 010 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteReaderAsync(yBehavior, yToken));
		}

		public static XmlReader E2XExecuteXmlReader(this SqlCommand yCmd)          // Mit avTemplate 002 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteXmlReader());
		}

		public static Task<XmlReader> E2XExecuteXmlReaderAsync(this SqlCommand yCmd)          // Mit avTemplate 003 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteXmlReaderAsync());
		}

		public static Task<XmlReader> E2XExecuteXmlReaderAsync(this SqlCommand yCmd, CancellationToken yToken)    // Mit avTemplate 004 Resultmethoden
		{
			return InternExecute(yCmd, () => yCmd.ExecuteXmlReaderAsync(yToken));
		}
		#endregion

	}
}
