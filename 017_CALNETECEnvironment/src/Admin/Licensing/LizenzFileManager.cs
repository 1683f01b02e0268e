using System;
using System.IO;
using System.Data;
using System.Security.Cryptography;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Admin.Licensing
{
	/// <summary>
	/// Klasse zum Lesen und Schreiben der CALNETEC-Lizenz-Dateien.
	/// </summary>
	public class LizenzFileManager
	{
		#region Konstruktoren

		/// <summary>
		/// Constructor
		/// </summary>
		public LizenzFileManager()
		{
		}
		#endregion

		#region Schreiben und lesen der Lizenzdateien

		/// <summary>
		/// Liest die Lizenzinformationen aus einer angegebenen Lizenzdatei und entschlüsselt die Daten.
		/// </summary>
		/// <param name="yLizenzFileName">Dateiname der zu lesenden Datei.</param>
		/// <returns>Gibt ein Lizenz-DataSet zurück.</returns>
		public static DataSet Read(string yLizenzFileName)
		{
			DataSet retValue = null;

			// A missing file yields null instead of an exception, which is the same result as a
			// decoding failure.
			if ( File.Exists(yLizenzFileName) )
			{
				FileStream lFileStream = File.OpenRead(yLizenzFileName);

				retValue = Read(lFileStream);

				lFileStream.Close();
			}
			
			return retValue;
		}


		/// <summary>
		/// Liest die Lizenzinformationen aus einem Stream und entschlüsselt sie.
		/// </summary>
		/// <param name="yStream">Anzuhängender Stream</param>
		/// <returns>Gibt ein Lizenz-DataSet zurück.</returns>
		public static DataSet Read(Stream yStream)
		{
			DataSet retValue = null;

			ExceptionListener lListener = new ExceptionListener("CryptoListener");
            try
			{
				// Bytes aus dem Stream lesen
				byte[] InBytes = new byte[System.Convert.ToInt32(yStream.Length)];
				// Only one Read call is made. If it returns fewer bytes than the stream length,
				// the buffer is cut to the bytes actually read. A length above Int32.MaxValue
				// already throws in the conversion above and ends as null.
				int numBytes = yStream.Read(InBytes, 0, InBytes.Length);

				// restlichen Bytes abschneiden
				if ( numBytes < InBytes.Length )
				{
					byte[] TempBytes = new byte[numBytes];
					Array.Copy(InBytes, 0, TempBytes, 0, numBytes);
					InBytes = TempBytes;
				};

				// Bytes entschlüsseln
				byte[] bytes = Crypt.DecodeBytes(InBytes, lListener, false);

				// Decode Bytes
				MemoryStream Str = new MemoryStream(bytes, 0, bytes.Length, false);
				retValue = new DataSet("Lizenz");
				// ReadSchema relies on the schema that Write embeds with WriteSchema, so both
				// modes must stay paired.
				retValue.ReadXml(Str, XmlReadMode.ReadSchema);

				Str.Close();
			}
			catch (Exception e)
			{
				// Every failure is logged and reported to the caller only as null.
				DebugLog.WriteLine("LizenzFileManager: Fehler beim Entschlüsseln:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(e).ToString());			                             

				retValue = null;
			}
			return retValue;
		}


		/// <summary>
		/// Speichert die angegebenen Lizenzinformationen von einem DataSet in eine Datei.
		/// </summary>
		/// <param name="yLizenzFileName">Dateiname der zu erstellenden Datei.</param>
		/// <param name="yLizenzDataSet">Lizenz-DataSet</param>
		/// <returns>Gibt "true", wenn beim Speichern kein Fehler aufgetreten ist.</returns>
		public static bool Write(string yLizenzFileName, DataSet yLizenzDataSet)
		{
			// File.Create truncates an existing file before encoding, so a failed Write leaves the
			// previous license content gone.
			FileStream lFileStream = File.Create(yLizenzFileName);
			
			bool retValue = Write(lFileStream, yLizenzDataSet);

			lFileStream.Close();
			return retValue;
		}


		/// <summary>
		/// Speichert die angegebenen Lizenzinformationen von einem DataSet und verschlüsselt sie.
		/// </summary>
		/// <param name="yOutputStream">Anzuhängender Stream</param>
		/// <param name="yLizenzDataSet">Lizenz-DataSet</param>
		/// <returns>Gibt "true", wenn beim Speichern kein Fehler aufgetreten ist.</returns>
		public static bool Write(Stream yOutputStream, DataSet yLizenzDataSet)
		{
			bool retValue = false;

			ExceptionListener lListener = new ExceptionListener("CryptoListener");
			try
			{
				MemoryStream Str = new MemoryStream();
				// The whole DataSet is serialized in memory first, so nothing reaches the output
				// stream unless encoding succeeds.
				yLizenzDataSet.WriteXml(Str, XmlWriteMode.WriteSchema);

				// Bytes verschlüsseln
				byte[] bytes = Crypt.EncodeBytes(Str.ToArray(), lListener, false);

				// schreiben
				yOutputStream.Write(bytes, 0, bytes.Length);

				Str.Close();
				retValue = true;
			}
            catch (Exception e)
			{
				DebugLog.WriteLine("LizenzFileManager: Fehler beim Verschlüsseln:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(e).ToString());			                             
				retValue = false;
			}
			return retValue;
		}
		#endregion
	}
}
