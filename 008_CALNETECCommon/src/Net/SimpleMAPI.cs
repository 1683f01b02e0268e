using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// enthaelt alle Daten fuer einen E-Mail-Empfaenger
	/// </summary>
	[Serializable()]
	public class SimpleMAPIEmpfaenger
	{
		/// <summary>
		/// Both fields start empty rather than null, and the Name fallback and the sender check in
		/// SendEMail both depend on that.
		/// </summary>
		string _name = "";
		string _eMail = "";

		/// <summary>
		/// erstellt so eine Instanz
		/// </summary>
		public SimpleMAPIEmpfaenger()
		{
		}

		/// <summary>
		/// erstellt so eine Instanz
		/// </summary>
		/// <param name="yName"> Name des Empfaengers </param>
		/// <param name="yEMail"> E-Mail des Empfaengers </param>
		public SimpleMAPIEmpfaenger(
			string yName,
			string yEMail
			)
			: this()
		{
			_name = yName;
			_eMail = yEMail;
		}

		/// <summary>
		/// der Name des Empfaengers
		/// </summary>
		public string Name
		{
			get
			{
				// An empty name falls back to the address, so a recipient created with only an
				// e-mail still gets a display name. A null name is returned as it is.
				if (_name == "")
				{
					return _eMail;
				}
				else
				{
					return _name;
				}
			}
			set { _name = value; }
		}
		/// <summary>
		/// die E-Mail des Empfaengers
		/// </summary>
		public string EMail
		{
			get { return _eMail; }
			set { _eMail = value; }
		}
	}

	/// <summary>
	/// enthaelt alle Daten fuer einen E-Mail durch das MAPI-System
	/// </summary>
	[Serializable()]
	public class SimpleMAPIParameters
	{
		IWin32Window _parent = null;
		string _profileName = String.Empty;	// User-Profil
		string _password = String.Empty;	// Passwort
		MAPILogonFlags _flags = MAPILogonFlags.MAPI_LOGON_UI;
		/// <summary>
		/// This is used only to join FullPaths and FileNames; SendEMail hands attachments over one
		/// by one and never reads it.
		/// </summary>
		string _delimiter = ";";
		List < string >				_alFullPaths	 = new List <string>();
		List<SimpleMAPIEmpfaenger>	_alEmpfaenger	 = new List<SimpleMAPIEmpfaenger>();
		List<SimpleMAPIEmpfaenger>	_alEmpfaengerCC = new List<SimpleMAPIEmpfaenger>();
		string _subject		   = "";
		string _message		   = "";
		SimpleMAPIEmpfaenger _absender = new SimpleMAPIEmpfaenger();

        /// <summary>
        /// erstellt diesee Instanz
        /// </summary>
        public SimpleMAPIParameters()
        {
        }

		/// <summary>
		/// Die Anwendung aus der heraus der E-Mail versendet wird
		/// </summary>
		public IWin32Window Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}
		/// <summary>
		/// das Handle des Parent-Fensters
		/// </summary>
		internal IntPtr HWND
		{
			get
			{
				if (_parent != null)
				{
					return _parent.Handle;
				}
				else
				{
					return IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// das E-Mail-Profil, in dem das Mail abgeschickt werden soll, wenn das Profil noch nicht geoeffnet wurde
		/// </summary>
        public string ProfileName
		{
			get
			{
				return _profileName;
			}
			set
			{
				_profileName = value;
			}
		}

		/// <summary>
		/// das Passwort fuer das E-Mail-Profil
		/// </summary>
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		/// <summary>
		/// Optionen fuer das einloggen in das E-Mail-Profil
		/// </summary>
		public MAPILogonFlags	LogonFlags
		{
			get
			{
				return _flags;
			}
			set
			{
				_flags = value;
			}
		}

		/// <summary>
		/// der Separator für die Eingabe der Attachments - nur interne Funktion!
		/// </summary>
		public string Delimiter
		{
			get
			{
				return _delimiter;
			}
			set
			{
				_delimiter = value;
			}
		}

		/// <summary>
		/// die Attachments als FullPath (x:\dir1\dir2\file.extension)
		/// </summary>
		public string	FullPaths
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach(string s in _alFullPaths)
				{
					// Empty entries are skipped, and the delimiter goes only between kept entries,
					// e.g. "a.doc", "", "b.doc" gives "a.doc;b.doc".
					if (s != "")
					{
						if (sb.Length > 0)
						{
							sb.Append(_delimiter);
						}
						sb.Append(s);
					}
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// die Attachments als FileName (file.extension)
		/// </summary>
		public string	FileNames
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach(string s in _alFullPaths)
				{
					// Path.GetFileName of "c:\dir\a.doc" is "a.doc". A path ending in a separator
					// yields "" and is skipped like an empty entry.
					string fileName = Path.GetFileName(s);
					if (fileName != "")
					{
						if (sb.Length > 0)
						{
							sb.Append(_delimiter);
						}
						sb.Append(fileName);
					}
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// fuegt eine Datei unter einem bestimmten FullPath zum Attachment dazu.<br />
		/// Beispiel für einen FullPath: c:\dir1\dir2\file.extension
		/// </summary>
		/// <param name="yFullPath"> die Datei inkl. ihrem FullPath </param>
		public void AddAttachmentFile( string yFullPath )
		{
			_alFullPaths.Add( yFullPath );
		}

		/// <summary>
		/// entfernt alle Attachments
		/// </summary>
		public void ClearAttachments()
		{
			_alFullPaths.Clear();
		}

		/// <summary>
		/// eine Liste von FullPaths zu den einzelnen Attachments
		/// </summary>
		public List<string>	AttachmentFullPaths
		{
			// The live list is returned, so adding or removing through it changes the attachments
			// of this mail directly.
			get { return _alFullPaths; }
		}

		/// <summary>
		/// fuegt einen Empfaenger dem E-Mail hinzu
		/// </summary>
		/// <param name="yEmpfaenger"> der Empfaenger als eigene Instanz </param>
		public void AddEmpfaenger( SimpleMAPIEmpfaenger yEmpfaenger )
		{
			_alEmpfaenger.Add( yEmpfaenger );
		}

		/// <summary>
		/// entfernt alle bisher eingegebenen Empfaenger
		/// </summary>
		public void ClearEmpfaenger()
		{
			_alEmpfaenger.Clear();
		}

		/// <summary>
		/// eine Liste von Empfaengern deren E-Mail-Adressen im An-Feld liegen
		/// </summary>
		public List<SimpleMAPIEmpfaenger>	Empfaenger
		{
			// The live list is returned, so changes through it go straight into the To recipients.
			get { return _alEmpfaenger; }
		}

		/// <summary>
		/// eine Liste von Empfaengern deren E-Mail-Adressen im CC-Feld liegen
		/// </summary>
		public List<SimpleMAPIEmpfaenger>	EmpfaengerCC
		{
			get { return _alEmpfaengerCC; }
		}

		/// <summary>
		/// fuegt einen Empfaenger einem E-Mail im CC-Feld hinzu
		/// </summary>
		/// <param name="yEmpfaenger"> der Empfaenger als eigene Instanz </param>
		public void AddEmpfaengerCC( SimpleMAPIEmpfaenger yEmpfaenger )
		{
			_alEmpfaengerCC.Add( yEmpfaenger );
		}

		/// <summary>
		/// entfernt alle bisher jener Art angegebenen Empfaenger
		/// </summary>
		public void ClearEmpfaengerCC()
		{
			_alEmpfaengerCC.Clear();
		}

		/// <summary>
		/// der Betreff des E-Mails
		/// </summary>
		public string Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		/// <summary>
		/// der Inhalt der Nachricht
		/// </summary>
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		/// <summary>
		/// der Absender des E-Mails<br />
		/// Gibt man hier eine E-Mail an, die nicht mit der E-Mail des aktuellen E-Mail-Profils übereinstimmt,<br />
		/// dann ist das E-Mail profil des verschickenden Rechners zu senden.
		/// </summary>
		public SimpleMAPIEmpfaenger Absender
		{
			// There is no setter, so the sender is filled by setting Name and EMail on this
			// instance. It is ignored while EMail is empty.
			get { return _absender; }
		}
	}

	/// <summary>
	/// Testmethoden für den SimpleMAPI-Versand einer E-Mail
	/// </summary>
	public class TestForSimpleMAPI
	{
		/// <summary>
		/// Testmethode für den SimpleMAPI-Versand einer E-Mail
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// neue E-Mail-Instanz bereitstellen
			SimpleMAPIParameters newEMail = new SimpleMAPIParameters();
			// optionalen Trenner für die E-Mail-Adressen eingeben
			newEMail.Delimiter = ";";
			// optionale Attachment-Datei hinzufügen
			newEMail.AddAttachmentFile(
					@"C:\Dokumente und Einstellungen\benutzer\Lokale Einstellungen\Anwendungsdaten\CALNETEC\E-Mail an Klient TP 6 mit Informationszuschlag.doc" );
			// den ersten Empfänger der E-Mail eingeben
			newEMail.AddEmpfaenger( new SimpleMAPIEmpfaenger("Dr. Beispiel", "empfaenger@mail.example") );
			// einen weiteren optionalen Empfaenger der E-Mail eingeben
			newEMail.AddEmpfaenger( new SimpleMAPIEmpfaenger("", "empfaenger@mail.example") );
			// optionalen Betreff der E-Mail eingeben
			newEMail.Subject = "Akt 12/98";

			ExceptionListener yListener = new ExceptionListener("SendEMail");

			SimpleMAPI.SendEMail(newEMail, yListener);
		}
	}

	/// <summary>
	/// SimpleMAPI-Klasse. Mehr Information in der Doku!
	/// </summary>
	public partial class SimpleMAPI
	{

		#region methods using the MAPIFunctions

		/// <summary>
		/// Without a CharSet these strings are marshaled as ANSI, which the Simple MAPI entry
		/// points of MAPI32.dll expect.
		/// </summary>
		[DllImport("MAPI32.dll")]
		static extern MAPIResult MAPILogon(
			IntPtr ulUIParam,
			string	lpszProfileName,
			string	lpszPassword,
			MAPILogonFlags flFlags,
			int		ulReserved,
			ref IntPtr lplhSession
			);

		[DllImport("MAPI32.dll")]
		static extern MAPIResult MAPILogoff(
			IntPtr lhSession,
			IntPtr ulUIParam,
			int			flFlags,
			int			ulReserved
			);

		[DllImport("MAPI32.dll")]
		static extern MAPIResult MAPISendDocuments(
			IntPtr ulUIParam,
			string lpszDelimChar,
			string lpszFullPaths,
			string lpszFileNames,
			int ulReserved
			);
		#endregion

		/// <summary>
		/// <para>SendEMail benutzt das Simple-MAPI-Interface zum versenden von E-Mails.</para>
		/// <para>Sie können einen oder mehrere Empfänger, auch im Feld CC gesetzt,<br/>
		/// E-Mails mit Attachments und alles, was mit einer normalen E-Mail möglich ist versenden.</para>
		/// </summary>
		/// <param name="yParameters">Alle Daten bezueglich der E-Mail-Versand durch das SimpleMAPI-Interface</param>
		/// <param name="yListener">Falls während des Versandvorganges Fehlermeldungen oder ähnlich entstehen, werden sie an den Listener angeklebt</param>
		/// <returns>Die Versendung aller E-Mails ging ohne Fehler ab?</returns>
		public static bool SendEMail(
			SimpleMAPIParameters yParameters,
			ExceptionListener yListener
			)
		{
			// yListener must not be null. This call sits outside the try block, so a null listener
			// throws straight to the caller.
			ExceptionListener ownListener = yListener.NewSubListener("SendEMail");
			
			// kein einziger Fehler soll aufgetreten sein
			bool resultOK = false;
			
			try
			{
				// This stays empty on success. When it is filled and the error number is 1, the
				// user has cancelled: nothing is recorded, but the result stays false.
				string errorMsgs = "";
				NativeMapi mapi = new NativeMapi();
				// die Verbindung aufbauen
				if (mapi.Logon(yParameters.HWND, yParameters.ProfileName, yParameters.Password, yParameters.LogonFlags))
				{
					// alle Attachments eingeben
					foreach(string fullpath in yParameters.AttachmentFullPaths)
					{
						// Attachments, recipients and sender are all handed over before Send,
						// which itself takes only subject and text.
						mapi.Attach(fullpath);
					}

					// alle Empfaenger, so wie sie eingebunden werden sollen, auflisten
					foreach(SimpleMAPIEmpfaenger empfaenger in yParameters.Empfaenger)
					{
						mapi.AddRecip(empfaenger.Name, empfaenger.EMail, false);
					}

					// alle Empfaenger, so wie sie eingebunden werden sollen, auflisten
					foreach(SimpleMAPIEmpfaenger empfaenger in yParameters.EmpfaengerCC)
					{
						mapi.AddRecip(empfaenger.Name, empfaenger.EMail, true);
					}

					// die Adressangaben des Absenders angeben
					if (yParameters.Absender.EMail != "")
					{
						mapi.SetSender(yParameters.Absender.Name, yParameters.Absender.EMail);
					}

					// jetzt das E-Mail verschicken
					if (!mapi.Send(
						yParameters.Subject,
						yParameters.Message,
						true
						))
					{
						// wenn es Probleme gab, jene in eine eigene String-Variable schreiben
						errorMsgs = mapi.Error();
					}

					// jetzt sich am E-Mail-Profil abmelden
					mapi.Logoff();
				}
				else
				{
					// wenn es Probleme gab, jene in eine eigene String-Variable schreiben
					errorMsgs = mapi.Error();
				}
				
				// gab es einen Fehler?
				if (errorMsgs != "")
				{
					// hat der Benutzer den Versand abgebrochen?
					if (mapi != null && mapi.ErrorNumber != 1 /*MAPI_USER_ABORT*/)
					{
						// gab es ueberhaupt einen Fehler?
						if (mapi.ErrorNumber > 0)
						{
							// This is caught below and recorded in ownListener, so callers see
							// false together with the entry instead of an exception.
							throw new SystemException(string.Format("MAPI-Fehler: {0}", errorMsgs ));
						}
						else
						{
							// An error text with an error number of zero or below still counts as
							// success.
							resultOK = true;
						}
					}
				}
				else
				{
					resultOK = true;
				}
			}
			catch(Exception e)
			{
				// Every failure inside the try ends up here, and the return value is then false
				// through HasCatchedExceptions.
				ownListener.AddExceptionInfo( new ExceptionInfo(e) );
			}
			// liefert nur dann ok wenn es keinen Fehler gab
			return resultOK && !ownListener.HasCatchedExceptions;
		} // SendEMail method

	} // class SimpleMAPI
}
