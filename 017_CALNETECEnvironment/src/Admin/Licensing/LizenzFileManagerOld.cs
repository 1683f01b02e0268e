using System;
using System.IO;
using System.Text;
using System.Data;
using System.Security.Cryptography;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Admin.Licensing
{
	/// <summary>
	/// Klasse zum Lesen und Schreiben der CALNETEC-Lizenz-Dateien.
	/// </summary>
	internal class LizenzFileManagerOld
	{
		#region Private Variablen

		/// <summary>
		/// Verschlüsselungs-Schlüssel.
		/// </summary>
		private byte[] _key;

		/// <summary>
		/// Verschlüsselungs-Vektor.
		/// </summary>
		private byte[] _IV = Encoding.ASCII.GetBytes("JEJHJKTC");
		#endregion

		#region Konstruktoren

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="yKundenID"></param>
		public LizenzFileManagerOld(Guid yKundenID)
		{
			// Key erstellen
			this._key = yKundenID.ToByteArray();

		}
		#endregion

		#region Schreiben und lesen der Lizenzdateien

		/// <summary>
		/// Liest die Lizenzinformationen aus einer angegebenen Lizenzdatei und entschlüsselt die Daten.
		/// </summary>
		/// <param name="yLizenzFileName">Dateiname der zu lesenden Datei.</param>
		/// <returns>Gibt ein Lizenz-DataSet zurück.</returns>
		public DataSet Read(string yLizenzFileName)
		{
			DataSet retValue = null;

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
		public DataSet Read(Stream yStream)
		{
			DataSet retValue = null;

			// The key is the 16 bytes of the customer Guid and the IV is the 8 ASCII bytes of _IV,
			// which matches RC2's 64-bit block size. Only files written with the same customer
			// Guid can be decrypted. The decryptor is created outside the try, so any exception it
			// throws reaches the caller.
			ICryptoTransform cTransform = new RC2CryptoServiceProvider().CreateDecryptor (this._key, this._IV);
			try
			{
				CryptoStream csout = new CryptoStream(yStream, cTransform, CryptoStreamMode.Read );

				retValue = new DataSet("Lizenz");
				retValue.ReadXml(csout, XmlReadMode.ReadSchema);

				// Closing the CryptoStream also closes yStream.
				csout.Close();
			}
			catch (Exception e)
			{
				// With a wrong key, either decryption or XML parsing fails, and the result is
				// null.
				DebugLog.WriteLine(e.Message + "\n" + e.StackTrace);			                             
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
		public bool Write(string yLizenzFileName, DataSet yLizenzDataSet)
		{
			// File.Create overwrites an existing file before encryption starts, so a failed write
			// leaves no old content.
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
		public bool Write(Stream yOutputStream, DataSet yLizenzDataSet)
		{
			bool retValue = false;
			try
			{
				ICryptoTransform cTransform = new RC2CryptoServiceProvider().CreateEncryptor (this._key, this._IV);
				
				CryptoStream csin = new CryptoStream(yOutputStream, cTransform, CryptoStreamMode.Write );
				yLizenzDataSet.WriteXml(csin, XmlWriteMode.WriteSchema); 

				// Close flushes the final padded block. Without it the last block is missing and
				// the file cannot be read back. It also closes yOutputStream, so Write(string)
				// then closes an already closed FileStream.
				csin.Close();
				retValue = true;
			}
			catch (Exception e)
			{
				DebugLog.WriteLine(e.Message + "\n" + e.StackTrace);			                             
				retValue = false;
			}
			return retValue;
		}
		#endregion
	}
}
