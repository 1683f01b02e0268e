using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für Werte: Umwandlungen, Datumswerte in der Form für SQL Server, Rundung und Formatierung.
	/// </summary>
	public static class DataHelpers
	{
		#region Datum

		/// <summary>
		/// Kleinster Datumswert, den SQL Server (datetime) speichern kann: 01.01.1753.
		/// </summary>
		public static readonly DateTime SqlValidMinValue = SqlDateTime.MinValue.Value;

		/// <summary>
		/// Größter Datumswert, den SQL Server (datetime) speichern kann: 31.12.9999 23:59:59.997.
		/// </summary>
		public static readonly DateTime SqlValidMaxValue = SqlDateTime.MaxValue.Value;

		/// <summary>
		/// Ein "Von"-Datum ist neutral (offen), wenn es nicht nach dem kleinsten SQL-Datum liegt, also auch DateTime.MinValue.
		/// </summary>
		public static bool IsNeutralVonDatum(this DateTime yDateTime)
		{
			return yDateTime <= SqlValidMinValue;
		}

		public static bool IsNonNeutralVonDatum(this DateTime yDateTime)
		{
			return !IsNeutralVonDatum(yDateTime);
		}

		/// <summary>
		/// Ein "Bis"-Datum ist neutral (offen), wenn es nicht vor dem größten SQL-Datum liegt, also auch DateTime.MaxValue.
		/// </summary>
		public static bool IsNeutralBisDatum(this DateTime yDateTime)
		{
			return yDateTime >= SqlValidMaxValue;
		}

		public static bool IsNonNeutralBisDatum(this DateTime yDateTime)
		{
			return !IsNeutralBisDatum(yDateTime);
		}

		/// <summary>
		/// Der Wert für eine SQL-datetime-Spalte oder einen Parameter: ein neutrales "Von"-Datum (etwa DateTime.MinValue)
		/// ergibt DBNull, ein Datum ab dem größten SQL-Datum (etwa DateTime.MaxValue) ergibt SqlValidMaxValue.
		/// </summary>
		public static object DateTimeToSql(DateTime yDateTime)
		{
			if (IsNeutralVonDatum(yDateTime))
				return DBNull.Value;
			if (IsNeutralBisDatum(yDateTime))
				return SqlValidMaxValue;
			return yDateTime;
		}

		/// <summary>
		/// Gegenstück zu DateTimeToSql: null und DBNull ergeben DateTime.MinValue, die SQL-Grenzwerte die Grenzwerte von DateTime.
		/// </summary>
		public static DateTime SqlToDateTime(object yValue)
		{
			if (yValue == null || yValue is DBNull)
				return DateTime.MinValue;
			DateTime value = Convert.ToDateTime(yValue, CultureInfo.InvariantCulture);
			if (IsNeutralVonDatum(value))
				return DateTime.MinValue;
			if (IsNeutralBisDatum(value))
				return DateTime.MaxValue;
			return value;
		}

		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Unix-Zeitstempel (Sekunden seit 01.01.1970 UTC) einer Ortszeit.
		/// </summary>
		public static long ConvertUnixTimestamp(DateTime yDateTime)
		{
			return (long)(yDateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
		}

		/// <summary>
		/// Die Ortszeit zu einem Unix-Zeitstempel (Sekunden seit 01.01.1970 UTC).
		/// </summary>
		public static DateTime ConvertUnixTimestamp(long yTimestamp)
		{
			return UnixEpoch.AddSeconds(yTimestamp).ToLocalTime();
		}

		/// <summary>
		/// Wie DateTime.ToLocalTime, aber die Grenzwerte MinValue und MaxValue bleiben unverändert.
		/// </summary>
		public static DateTime ToLocalTime(DateTime yDateTime)
		{
			if (yDateTime == DateTime.MinValue || yDateTime == DateTime.MaxValue)
				return yDateTime;
			return yDateTime.ToLocalTime();
		}

		/// <summary>
		/// Wie DateTime.ToUniversalTime, aber die Grenzwerte MinValue und MaxValue bleiben unverändert.
		/// </summary>
		public static DateTime ToUniversalTime(DateTime yDateTime)
		{
			if (yDateTime == DateTime.MinValue || yDateTime == DateTime.MaxValue)
				return yDateTime;
			return yDateTime.ToUniversalTime();
		}

		/// <summary>
		/// Setzt die Uhrzeit von yDateTime auf die Uhrzeit (Stunden, Minuten, Sekunden) von yTimeSource.
		/// </summary>
		public static DateTime SnapToDateTime(DateTime yDateTime, DateTime yTimeSource)
		{
			if (yDateTime == DateTime.MinValue || yDateTime == DateTime.MaxValue)
				return yDateTime;
			return yDateTime.Date + new TimeSpan(yTimeSource.Hour, yTimeSource.Minute, yTimeSource.Second);
		}

		/// <summary>
		/// Das Erstellungsdatum einer automatisch vergebenen Assembly-Version: Build zählt die Tage seit dem 01.01.2000,
		/// Revision die Sekunden seit Mitternacht geteilt durch 2 (Ortszeit).
		/// </summary>
		public static DateTime GetVersionDate(int yBuild, int yRevision)
		{
			return new DateTime(2000, 1, 1).AddDays(yBuild).AddSeconds(2.0 * yRevision);
		}

		#endregion

		#region Zahlen

		public static int ConvertToInt(object yValue)
		{
			return ConvertToInt(yValue, 0);
		}

		/// <summary>
		/// Wandelt in int; null, DBNull und nicht lesbare Werte ergeben yDefault. Text wird in der aktuellen Kultur gelesen.
		/// </summary>
		public static int ConvertToInt(object yValue, int yDefault)
		{
			if (yValue == null || yValue is DBNull)
				return yDefault;
			int result;
			if (yValue is string s)
				return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out result) ? result : yDefault;
			try
			{
				return Convert.ToInt32(yValue, CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				return yDefault;
			}
		}

		public static long ConvertToLong(object yValue)
		{
			return ConvertToLong(yValue, 0);
		}

		/// <summary>
		/// Wandelt in long; null, DBNull und nicht lesbare Werte ergeben yDefault.
		/// </summary>
		public static long ConvertToLong(object yValue, long yDefault)
		{
			if (yValue == null || yValue is DBNull)
				return yDefault;
			long result;
			if (yValue is string s)
				return long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out result) ? result : yDefault;
			try
			{
				return Convert.ToInt64(yValue, CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				return yDefault;
			}
		}

		/// <summary>
		/// Kaufmännisch gerundet (0,5 weg von null).
		/// </summary>
		public static double Round(double yValue, int yDigits)
		{
			return Math.Round(yValue, yDigits, MidpointRounding.AwayFromZero);
		}

		public static decimal Round(decimal yValue, int yDigits)
		{
			return Math.Round(yValue, yDigits, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Dateigröße lesbar, z. B. "512 Bytes", "1,5 KB", "12,3 MB" (aktuelle Kultur).
		/// </summary>
		public static string FormatByteSize(long yBytes)
		{
			string[] units = { "Bytes", "KB", "MB", "GB", "TB" };
			double size = yBytes;
			int unit = 0;
			while (Math.Abs(size) >= 1024 && unit < units.Length - 1)
			{
				size /= 1024;
				unit++;
			}
			if (unit == 0)
				return string.Format(CultureInfo.CurrentCulture, "{0} {1}", yBytes, units[0]);
			return string.Format(CultureInfo.CurrentCulture, "{0:0.#} {1}", size, units[unit]);
		}

		#endregion

		#region Sonstiges

		/// <summary>
		/// Die CRC32-Prüfsumme des ganzen Streams; die Position des Streams bleibt erhalten.
		/// </summary>
		public static long GetStreamCRC32(Stream yStream)
		{
			return StreamHelper.GetCRC32Checksum(yStream);
		}

		/// <summary>
		/// Identitätsnamen werden ohne führenden und nachgestellten Leerraum gespeichert.
		/// </summary>
		public static string PadIdentityName(string yName)
		{
			return StringHelpers.IfNullEmpty(yName).Trim();
		}

		/// <summary>
		/// Kopiert die Datei "LastUserConfig" aus dem Programmverzeichnis in das Unterverzeichnis "Debug", wenn es dort
		/// noch keine gibt. Fehler werden protokolliert und nicht weitergegeben.
		/// </summary>
		public static void EnsureCopiedLastUserConfig()
		{
			try
			{
				string baseDir = AppDomain.CurrentDomain.BaseDirectory;
				string source = Path.Combine(baseDir, "LastUserConfig");
				string target = Path.Combine(Path.Combine(baseDir, "Debug"), "LastUserConfig");
				if (File.Exists(source) && !File.Exists(target))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(source, target);
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler beim Kopieren der LastUserConfig:\r\n{0}", new Exceptions.ExceptionInfo(ex));
			}
		}

		#endregion
	}
}
