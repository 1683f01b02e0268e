using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsfunktionen rund um Dateien, Dateinamen und Dateiendungen.
	/// </summary>
	public static class FileHelper
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("FileHelper");

		/// <summary>
		/// Endung ohne führende Punkte in Kleinbuchstaben, z.B. ".PDF" wird zu "pdf"; null wird "".
		/// </summary>
		public static string EnsureNonDottedLowerExtension(string yExtension)
		{
			if (yExtension == null)
				return "";
			return yExtension.Trim().TrimStart('.').ToLowerInvariant();
		}

		/// <summary>
		/// Endung mit genau einem führenden Punkt und ohne in Dateinamen ungültige Zeichen,
		/// z.B. "pdf" wird zu ".pdf"; eine leere Endung bleibt "".
		/// </summary>
		public static string EnsureValidExtension(string yExtension)
		{
			string ext = StringHelpers.StripToValidFileName(yExtension).Trim().TrimStart('.');
			if (ext.Length == 0)
				return "";
			return "." + ext;
		}

		/// <summary>
		/// Ersetzt die in Dateinamen ungültigen Zeichen durch "_".
		/// </summary>
		public static string EnsureValidFileName(string yName)
		{
			if (yName == null)
				return "";
			StringBuilder sb = new StringBuilder(yName);
			foreach (char c in Path.GetInvalidFileNameChars())
				sb.Replace(c, '_');
			return sb.ToString();
		}

		/// <summary>
		/// Endung eines Pfades samt Punkt (wie Path.GetExtension), auch wenn der Pfad ungültige
		/// Zeichen enthält; "" wenn der letzte Pfadteil keinen Punkt hat.
		/// </summary>
		public static string GetExtension(string yFilePath)
		{
			if (yFilePath == null)
				return "";
			int lastSeparator = yFilePath.LastIndexOfAny(new char[] { '\\', '/', ':' });
			int lastDot = yFilePath.LastIndexOf('.');
			if (lastDot <= lastSeparator || lastDot == yFilePath.Length - 1)
				return "";
			return yFilePath.Substring(lastDot);
		}

		/// <summary>
		/// Dateiversion (FileVersion-Ressource) einer Datei.
		/// </summary>
		public static Version GetFileVersion(string yFilePath)
		{
			FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(yFilePath);
			return new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
		}

		/// <summary>
		/// Liefert einen Pfad, unter dem noch keine Datei liegt. Mit yPreDelete wird eine
		/// vorhandene Datei zuerst gelöscht; bleibt sie bestehen und ist yMakeUnique gesetzt,
		/// wird "Name (1).ext", "Name (2).ext", ... gewählt. Mit yMakeUnique = false kommt dann
		/// der ursprüngliche Pfad zurück. Fehler beim Löschen gehen an yListener bzw. yLogChannel.
		/// </summary>
		public static string EnsureNonExistingFilePathWithPreDelete(string yFilePath, bool yPreDelete, bool yMakeUnique, ExceptionListener yListener, DebugLog.LogChannel yLogChannel)
		{
			if (File.Exists(yFilePath) && yPreDelete)
			{
				try
				{
					File.Delete(yFilePath);
				}
				catch (Exception e)
				{
					if (yListener != null)
						yListener.AddExceptionInfo(new ExceptionInfo(e));
					DebugLogW.WriteLine(yLogChannel ?? _logChannel, "Datei {0} konnte nicht gelöscht werden: {1}", yFilePath, e.Message);
				}
			}
			if (!File.Exists(yFilePath) || !yMakeUnique)
				return yFilePath;

			string directory = Path.GetDirectoryName(yFilePath);
			string name = Path.GetFileNameWithoutExtension(yFilePath);
			string extension = Path.GetExtension(yFilePath);
			for (int i = 1; ; i++)
			{
				string candidate = Path.Combine(directory, string.Format("{0} ({1}){2}", name, i, extension));
				if (!File.Exists(candidate))
					return candidate;
			}
		}

		/// <summary>
		/// Liest eine Textdatei; die Kodierung kommt aus der BOM, sonst gilt
		/// <see cref="StringHelpers.UnserEncoding"/>. False, wenn die Datei nicht gelesen werden konnte.
		/// </summary>
		public static bool ReadTextFile(string yFilePath, ref string yText)
		{
			try
			{
				using (StreamReader reader = new StreamReader(yFilePath, StringHelpers.UnserEncoding, true))
				{
					yText = reader.ReadToEnd();
				}
				return true;
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Datei {0} konnte nicht gelesen werden:\r\n{1}", yFilePath, new ExceptionInfo(e));
				return false;
			}
		}

		private static Regex _regexHtmlCharset = new Regex(@"<meta[^>]*charset\s*=\s*[""']?\s*([A-Za-z0-9_\-:.]+)", RegexOptions.IgnoreCase);

		/// <summary>
		/// Kodierung laut &lt;meta charset=...&gt; bzw. &lt;meta ... content="...; charset=..."&gt;
		/// im HTML; yDefault, wenn keine angegeben oder die angegebene unbekannt ist.
		/// </summary>
		public static Encoding DetectEncodingFromHtmlString(string yHtml, Encoding yDefault)
		{
			if (yHtml == null)
				return yDefault;
			Match m = _regexHtmlCharset.Match(yHtml);
			if (!m.Success)
				return yDefault;
			try
			{
				return Encoding.GetEncoding(m.Groups[1].Value);
			}
			catch (ArgumentException)
			{
				return yDefault;
			}
		}

		/// <summary>
		/// Öffnet den Windows-Dialog "Öffnen mit" für die Datei; mit yWaitForExit wird gewartet,
		/// bis er geschlossen ist. Fehler werden dem Benutzer über yOwner angezeigt.
		/// </summary>
		public static void CallWindowsOpenWith(IWin32Window yOwner, string yFilePath, bool yWaitForExit)
		{
			try
			{
				using (Process p = Process.Start("rundll32.exe", "shell32.dll,OpenAs_RunDLL " + yFilePath))
				{
					if (yWaitForExit && p != null)
						p.WaitForExit();
				}
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Öffnen mit für {0} fehlgeschlagen:\r\n{1}", yFilePath, new ExceptionInfo(e));
				MessageBox.Show(yOwner, e.Message, yFilePath, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
