using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace CALNETEC.Common
{
	/// <summary>
	/// Debug-Logging in Dateien (*.log) im <see cref="LogFileDirectory"/>.
	/// </summary>
	/// <remarks>
	/// Lines without a channel go to the main file "&lt;Programm&gt;.log", lines of a
	/// <see cref="LogChannel"/> to "&lt;Programm&gt;.&lt;Channel&gt;.log". Nothing is written while
	/// <see cref="DoLogging"/> is false. Lines are buffered and written by <see cref="Flush"/>, by a
	/// background flush once a second and when the process ends.
	/// </remarks>
	public static class DebugLog
	{
		/// <summary>
		/// Ein benannter Kanal des DebugLogs; jeder Kanal schreibt in seine eigene Datei.
		/// </summary>
		public class LogChannel
		{
			private static Dictionary<string, LogChannel> _channels = new Dictionary<string, LogChannel>(StringComparer.OrdinalIgnoreCase);

			private string _name;

			private LogChannel(string yName)
			{
				_name = yName;
			}

			/// <summary>
			/// Liefert den Kanal zum Namen; derselbe Name liefert immer dieselbe Instanz.
			/// </summary>
			public static LogChannel GetLogChannel(string yName)
			{
				if (yName == null) yName = "";
				lock (_channels)
				{
					LogChannel channel;
					if (!_channels.TryGetValue(yName, out channel))
					{
						channel = new LogChannel(yName);
						_channels.Add(yName, channel);
					}
					return channel;
				}
			}

			public override string ToString()
			{
				return _name;
			}

			/// <summary>
			/// File name part of the channel: characters not allowed in file names become "_".
			/// </summary>
			internal string FileNamePart
			{
				get
				{
					StringBuilder sb = new StringBuilder(_name);
					foreach (char c in Path.GetInvalidFileNameChars())
						sb.Replace(c, '_');
					return sb.ToString();
				}
			}
		}

		private static object _syncRoot = new object();
		private static bool _doLogging = false;
		private static string _logFileDirectory = AppDomain.CurrentDomain.BaseDirectory;
		private static int _maximumLogFileSizeBytes = 0;
		private static LogChannel _interactiveChannel = LogChannel.GetLogChannel("Interactive");
		/// <summary>Pending lines per file path, in the order written.</summary>
		private static Dictionary<string, StringBuilder> _pending = new Dictionary<string, StringBuilder>(StringComparer.OrdinalIgnoreCase);
		private static Timer _flushTimer = null;

		static DebugLog()
		{
			AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();
			AppDomain.CurrentDomain.DomainUnload += (s, e) => Flush();
		}

		/// <summary>
		/// Schaltet das Logging ein bzw. aus (Standard: aus).
		/// </summary>
		public static bool DoLogging
		{
			get { return _doLogging; }
			set { _doLogging = value; }
		}

		/// <summary>
		/// Verzeichnis der Logdateien; Standard ist das Verzeichnis des Programms.
		/// </summary>
		public static string LogFileDirectory
		{
			get { return _logFileDirectory; }
			set
			{
				// Lines still pending are written to the old directory first.
				Flush();
				_logFileDirectory = value;
			}
		}

		/// <summary>
		/// Vollständiger Pfad der Haupt-Logdatei.
		/// </summary>
		public static string LogFileName
		{
			get { return Path.Combine(LogFileDirectory ?? "", BaseFileName + ".log"); }
		}

		/// <summary>
		/// Wird eine Logdatei größer, wird sie geleert (<see cref="CleanUpLogFileNow"/>); 0 = keine Grenze.
		/// </summary>
		public static int MaximumLogFileSizeBytes
		{
			get { return _maximumLogFileSizeBytes; }
			set { _maximumLogFileSizeBytes = value; }
		}

		/// <summary>
		/// Der Kanal für Ausgaben interaktiver Abläufe ("Interactive").
		/// </summary>
		public static LogChannel InteractiveChannel
		{
			get { return _interactiveChannel; }
		}

		private static string BaseFileName
		{
			get
			{
				Assembly entry = Assembly.GetEntryAssembly();
				if (entry != null)
					return entry.GetName().Name;
				return Process.GetCurrentProcess().ProcessName;
			}
		}

		private static string GetLogFilePath(LogChannel yCh)
		{
			if (yCh == null)
				return LogFileName;
			return Path.Combine(LogFileDirectory ?? "", BaseFileName + "." + yCh.FileNamePart + ".log");
		}

		#region WriteLine
		public static void WriteLine(object yObj)
		{
			if (DoLogging) Append(null, "", Convert.ToString(yObj));
		}
		public static void WriteLine(string yMsg)
		{
			if (DoLogging) Append(null, "", yMsg);
		}
		public static void WriteLine(LogChannel yCh, object yObj)
		{
			if (DoLogging) Append(yCh, "", Convert.ToString(yObj));
		}
		public static void WriteLine(LogChannel yCh, string yText)
		{
			if (DoLogging) Append(yCh, "", yText);
		}
		public static void WriteLine(string yFormat, params Object[] yPars)
		{
			if (DoLogging) Append(null, "", Format(yFormat, yPars));
		}
		public static void WriteLine(LogChannel yCh, string yFormat, params Object[] yPars)
		{
			if (DoLogging) Append(yCh, "", Format(yFormat, yPars));
		}
		#endregion

		internal static string Format(string yFormat, Object[] yPars)
		{
			if (yPars == null || yPars.Length == 0)
				return yFormat;
			return string.Format(yFormat, yPars);
		}

		/// <summary>
		/// Puts one line (time, thread, level mark, text) into the buffer of the channel's file.
		/// </summary>
		internal static void Append(LogChannel yCh, string yLevel, string yText)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1,3}] {2}{3}\r\n",
				DateTime.Now, Thread.CurrentThread.ManagedThreadId, yLevel, yText);
			string path = GetLogFilePath(yCh);
			lock (_syncRoot)
			{
				StringBuilder sb;
				if (!_pending.TryGetValue(path, out sb))
				{
					sb = new StringBuilder();
					_pending.Add(path, sb);
				}
				sb.Append(line);
				if (_flushTimer == null)
					_flushTimer = new Timer(delegate { Flush(); }, null, 1000, 1000);
			}
		}

		/// <summary>
		/// Schreibt alle gepufferten Zeilen in ihre Dateien.
		/// </summary>
		public static void Flush()
		{
			lock (_syncRoot)
			{
				foreach (KeyValuePair<string, StringBuilder> kv in _pending)
				{
					if (kv.Value.Length == 0)
						continue;
					try
					{
						if (_maximumLogFileSizeBytes > 0 && File.Exists(kv.Key)
							&& new FileInfo(kv.Key).Length + kv.Value.Length > _maximumLogFileSizeBytes)
						{
							CleanUpFile(kv.Key);
						}
						Directory.CreateDirectory(Path.GetDirectoryName(kv.Key));
						using (FileStream fs = new FileStream(kv.Key, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
						using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
						{
							sw.Write(kv.Value.ToString());
						}
					}
					catch (Exception)
					{
						// Logging must never break the caller; the lines are dropped.
					}
					kv.Value.Length = 0;
				}
			}
		}

		/// <summary>
		/// Größe der Logdatei des Kanals in Bytes (einschließlich noch gepufferter Zeilen); 0, wenn es sie nicht gibt.
		/// </summary>
		public static long GetLogChannelFileSize(LogChannel yCh)
		{
			string path = GetLogFilePath(yCh);
			lock (_syncRoot)
			{
				long size = File.Exists(path) ? new FileInfo(path).Length : 0;
				StringBuilder sb;
				if (_pending.TryGetValue(path, out sb))
					size += sb.Length;
				return size;
			}
		}

		/// <summary>
		/// Leert die Logdatei des Kanals sofort (samt gepufferter Zeilen).
		/// </summary>
		public static void CleanUpLogFileNow(LogChannel yCh)
		{
			string path = GetLogFilePath(yCh);
			lock (_syncRoot)
			{
				StringBuilder sb;
				if (_pending.TryGetValue(path, out sb))
					sb.Length = 0;
				CleanUpFile(path);
			}
		}

		private static void CleanUpFile(string yPath)
		{
			if (!File.Exists(yPath))
				return;
			using (FileStream fs = new FileStream(yPath, FileMode.Truncate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
			using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
			{
				sw.Write(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} Logdatei geleert.\r\n", DateTime.Now));
			}
		}
	}
}
