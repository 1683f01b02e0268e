/*
 * Carries the login data sent to the core and serializes it through ISerializable as one encoded
 * byte array instead of as separate fields. CrunchData joins six values as length-prefixed strings
 * in a fixed order and encodes them with Crypt.EncodeText. DeCrunchData decodes the array and
 * reads each value back by its position. The write order in CrunchData must match the
 * LoginDataKrunchIndices values used when reading. GetObjectData and the private deserialization
 * constructor both depend on this pair of methods.
 */
using System;
using System.Net.NetworkInformation;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Globalization.Remoting;
using System.Runtime.Serialization;

namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Eine Klasse, welche die Anmeldedaten fuer den Client beinhaltet.
	/// </summary>
	/// <remarks>
	/// Enthaelt die Daten fuer die Anmeldung beim Core, das sind der Usernamen, Password, MandantID, WorkstationID,
	/// die Sprache und der Sitzungstyp.
	/// </remarks>
	[Serializable]
	public class LoginData : ISerializable
	{
		private ClientSessionType _sessionType = ClientSessionType.Nothing;
		private string _userName = string.Empty;
		private string _password = string.Empty;
		private Guid _mandantId = Guid.Empty;
		private Guid _workstationId = Guid.Empty;
		private string _langCulture = string.Empty;

		public LoginData()
		{
		}

		public Guid Workstationid
		{
			get
			{
				return this._workstationId;
			}
			set
			{
				this._workstationId = value;
			}
		}



		public string LangCulture
		{
			get
			{
				return this._langCulture;
			}
			set
			{
				this._langCulture = value;
			}
		}

		public ClientSessionType SessionType
		{
			get
			{
				return this._sessionType;
			}
			set
			{
				this._sessionType = value;
			}
		}

		public string UserName
		{
			get
			{
				return this._userName;
			}
			set
			{
				this._userName = value;
			}
		}

		public string Password
		{
			get
			{
				return this._password;
			}
			set
			{
				this._password = value;
			}
		}

		public Guid MandantId
		{
			get
			{
				return this._mandantId;
			}
			set
			{
				this._mandantId = value;
			}
		}





		public byte[] CrunchData()
		{
			// This order sets the positions that DeMarshalString reads. The session type goes
			// last, as the text of its integer value; for example, value 3 is written as "3".
			string toCrunch = MarshalString(this._userName) +
				MarshalString(this._password) +
				MarshalString(this._mandantId.ToString()) +
				MarshalString(this._workstationId.ToString()) +
				MarshalString(this.LangCulture) +
				MarshalString(string.Format("{0}", (int)this._sessionType));

			return Crypt.EncodeText(toCrunch, new ExceptionListener("Decrunch"), false);
		}

		public void DeCrunchData(byte[] yToDeCrunch)
		{
			string decrunched = Crypt.DecodeText(yToDeCrunch, new ExceptionListener("Decrunch"), false);
			this._userName = DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Username);
			this._password = DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Password);
			// new Guid throws on malformed text. That exception leaves DeCrunchData, and so also
			// fails deserialization.
			this._mandantId = new Guid(DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Mandant));
			this._workstationId = new Guid(DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Workplace));
			this.LangCulture = DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Language);
			// The session type is set to Nothing first, so it stays Nothing when its entry is
			// missing or cannot be read.
			this._sessionType = ClientSessionType.Nothing;
			try
			{
				// alte Versionen hatten hier keinen Eintrag
				int i = DataHelpers.ConvertToInt(DeMarshalString(decrunched, (int)LoginDataKrunchIndices.Sessiontype), 0);
				this._sessionType = (ClientSessionType)i;
			}
			catch
			{
			}
		}


		/// <summary>
		/// Writes the string's length as text, padded with spaces to four characters, followed by
		/// the string itself. For example, "abc" becomes "3   abc". This layout holds for strings
		/// of up to 9999 characters.
		/// </summary>
		private string MarshalString(string yString)
		{
			int pos = yString.Length;
			string l = yString.Length.ToString();
			if (l.Length > 4)
			{
				pos = int.Parse(l.Substring(0, 4));
			}
			else if (l.Length < 4)
			{
				l += new string(' ', 4 - l.Length);
			}
			return l + yString.Substring(0, pos);
		}

		/// <summary>
		/// Walks forward over yIndex entries. For each, it reads the four-character length and
		/// skips 4 plus that length. It then returns the entry it has reached. int.Parse accepts
		/// the trailing padding spaces. Example: in "3   abc2   de", index 1 skips 4+3 to position
		/// 7, reads "2   " and returns "de". An index past the last entry makes Substring throw.
		/// </summary>
		private string DeMarshalString(string yText, int yIndex)
		{
			int l = 0;

			int p = 0;

			if (yIndex > 0)
			{
				for (int i = 0; i < yIndex; i++)
				{
					l = int.Parse(yText.Substring(p, 4));
					p += 4 + l;
				}
			}
			l = int.Parse(yText.Substring(p, 4));
			return yText.Substring(p + 4, l);

		}

		#region ISerializable Members

		/// <summary>
		/// ISerializable-Implementierung
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the encoded bytes are stored, under "CrunchedData", which is the same name the
			// private constructor reads.
			byte[] tmpCrunchData = this.CrunchData();
			info.AddValue("CrunchedData", tmpCrunchData);
		}

		/// <summary>
		/// deserializing-Konstruktor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		private LoginData(SerializationInfo info, StreamingContext context)
		{
			byte[] tmpCrunchData = (byte[])info.GetValue("CrunchedData", typeof(byte[]));
			this.DeCrunchData(tmpCrunchData);
		}

		#endregion
	}
}
