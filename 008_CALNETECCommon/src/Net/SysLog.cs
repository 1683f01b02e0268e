using System;
using System.Collections;
using System.Text;
using System.Net;

using System.Globalization;

using CALNETEC.Common.Net;

using CALNETEC.Common.Exceptions;
using System.Diagnostics;
using System.Net.Sockets;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// stellt keine eigentliche Instanz bereit - nur Funktionalität für das einfache Senden von SysLog-Nachrichten<br />
	/// an einen Remote-SysLog-Server
	/// </summary>
	public class SysLog
	{
		#region statischer Bereich

		static CultureInfo _USCultureInfo;

		static string _hostNameStripped = "";
		static int _sourcePortNumber = 0;

		static UdpClient _udpClient = null;
		static object _lockObject = new object();

		static Encoding _encoding = StringHelpers.UnserEncoding;

		static System.Net.IPEndPoint _defaultDestination = null;

		static SysLog()
		{
			_USCultureInfo = new CultureInfo("en-US");

			_hostNameStripped = System.Environment.MachineName;
			// Header fields are separated by single spaces, so a space inside the host name would
			// shift the tag into the wrong field.
			_hostNameStripped = _hostNameStripped.Replace(" ", "");
			_hostNameStripped = StringHelpers.LeftUntil(_hostNameStripped, ".");

			// befindet sich in den AppSettings eine Angabe bezüglich des Default-Destinations, kann es direkt festgelegt werden
			try
			{
				string defaultDestString = System.Configuration.ConfigurationManager.AppSettings["SysLogDefaultDestination"];
				if (defaultDestString != null)
				{
					try
					{
						if (!defaultDestString.StartsWith("udp://"))
						{
							// nur wenn es noch nicht existiert wird es hinzugefuegt
							defaultDestString = "udp://" + defaultDestString;
						}
						
						Uri destinationURL = new Uri(defaultDestString);
						// Only the first resolved address is used. On any failure the destination
						// stays null and the default-destination overloads send nothing.
						IPHostEntry ipHostEntry = Dns.GetHostEntry(destinationURL.Host);
						IPAddress firstAddress = null;
						foreach(IPAddress ipAddress in ipHostEntry.AddressList)
						{
							firstAddress = ipAddress;
							break;
						}
						if (firstAddress != null)
						{
							_defaultDestination = new IPEndPoint(firstAddress, destinationURL.Port);
						}
					}
					catch
					{}

					Trace.WriteLine(string.Format("UseSessionNumber aufgrund der AppSetting \"SysLogDefaultDestination\": {0}", _defaultDestination));
				}
			}
			catch (Exception)
			{
			}
		}
        #endregion

		#region properties

        /// <summary>
        /// der vollständige Default-Destination als URL (z.B. "udp://IP:port") - die Default-Destination kann auch überschrieben werden
        /// </summary>
        public static string DefaultDestinationURL
        {
            get
            {
                // DefaultDestination must be set; while it is null this getter throws.
                Uri destinationURL = new Uri(string.Format("udp://{0}:{1}", DefaultDestination.Address, DefaultDestination.Port));
                return destinationURL.ToString();
            }
            set
            {
                Uri destinationURL = new Uri(value);
                // This resolves through DNS and takes the first address. Unlike in the static
                // constructor, an unresolvable host throws here.
                DefaultDestination = new IPEndPoint(Dns.GetHostEntry(destinationURL.Host).AddressList[0], destinationURL.Port);
            }
        }

		/// <summary>
		/// Der IPEndPoint an den die Default-Destination sein soll
		/// </summary>
		public static IPEndPoint DefaultDestination
		{
			get { return _defaultDestination; }
			set { _defaultDestination = value; }
		}

		/// <summary>
		/// Der Computer Namen, der bei den Meldungen jeweils angegeben wird - "Without the domain suffix"
		/// </summary>
		public static string HostNameStripped
		{
			get { return _hostNameStripped; }
			set { _hostNameStripped = value; }
		}

		/// <summary>
		/// Der Port von dem aus gesendet wird (0 für den client-internen Port)
		/// </summary>
		public static int SourcePortNumber
		{
			get
			{
				return _sourcePortNumber;
			}
			set
			{
				// Closing and clearing the client makes the next Client access bind a new
				// UdpClient on the new port.
				if (_sourcePortNumber != value)
				{
					lock (_lockObject)
					{
						if (_udpClient != null)
						{
							_udpClient.Close();
						}
						_sourcePortNumber = value;
						_udpClient = null;
					}
				}
			}
		}

		/// <summary>
		/// enthaelt die gültige Codierung der Syslog-Messages<br />
		/// Diese Codierung wird beim Versand an den Empfänger verwendet.
		/// </summary>
		public static Encoding Encoding
		{
			get { return _encoding; }
			set { _encoding = value; }
		}
        #endregion

		#region private properties

		private static UdpClient Client
		{
			get
			{
				// The lock makes concurrent senders share a single client instance.
				lock (_lockObject)
				{
					if (_udpClient == null)
					{
						// Zero or a negative value lets the system choose the source port.
						if (_sourcePortNumber > 0)
						{
							_udpClient = new UdpClient(_sourcePortNumber);
						}
						else
						{
							_udpClient = new UdpClient();
						}
					}
					return _udpClient;
				}
			}
		}
        #endregion

        #region static methods

        /// <summary>
        /// sendet eine Nachricht mit einem bestimmten Timestamp an den Default-Destination<br />
		/// Der als yMessage angegebene Nachrichteninhalt fängt immer mit einem Message-Header an z.B.<br/>
		/// "qb-apa: Info message 1". qb-apa ist der Message-Header, der Rest ist der eigentliche Nachrichteninhalt. Diese<br />
		/// Methode geht davon aus, dass die angegebene Nachrichteninhalt-Zeichenkette im Format <em>&lt;MessageHeader.&gt;: &lt;MessageContent&gt;</em><br />
		/// vorzufinden ist, sodass die Angabe eines Message-Headers nicht notwendig ist.
        /// </summary>
        /// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
        public static void SendMessages(DateTime yTimeStamp, string yMessage)
        {
			// Without a configured destination the message is dropped silently.
			if (_defaultDestination == null)
			{
				return;
			}
			// ParseHeaderFromNachricht runs outside the try in InternSendMessages, so a null
			// message throws to the caller. Facility 16 is fixed in every overload except the last
			// one.
			SendMessages(_defaultDestination, 16, SysLogSeverity.Informational, yTimeStamp, ParseHeaderFromNachricht(yMessage), yMessage);			
		}
		/// <summary>
		/// sendet eine Nachricht mit einem bestimmten Message-Header und einem bestimmten Timestamp an den Default-Destination
		/// </summary>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessageHeader">der Nachrichten-Header, der über der Nachricht steht z.B. "qb-apa"</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
		public static void SendMessages(DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			if (_defaultDestination == null)
			{
				return;
			}
			SendMessages(_defaultDestination, 16, SysLogSeverity.Informational, yTimeStamp, yMessageHeader, yMessage);			
		}

		/// <summary>
		/// sendet eine Nachricht auf einem bestimmten Schweregrad mit einem bestimmten Timestamp an den Default-Destination<br />
		/// Der als yMessage angegebene Nachrichteninhalt fängt immer mit einem Message-Header an z.B.<br/>
		/// "qb-apa: Info message 1". qb-apa ist der Message-Header, der Rest ist der eigentliche Nachrichteninhalt. Diese<br />
		/// Methode geht davon aus, dass die angegebene Nachrichteninhalt-Zeichenkette im Format <em>&lt;MessageHeader.&gt;: &lt;MessageContent&gt;</em><br />
		/// vorzufinden ist, sodass die Angabe eines Message-Headers nicht notwendig ist.
		/// </summary>
		/// <param name="ySeverity">"Nominaler" Schweregrad der Nachricht</param>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
		public static void SendMessages(SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessage)
		{
			if (_defaultDestination == null)
			{
				return;
			}
			SendMessages(_defaultDestination, (int) 16, ySeverity, yTimeStamp, ParseHeaderFromNachricht(yMessage), yMessage);
		}
		/// <summary>
		/// sendet eine Nachricht auf einem bestimmten Schweregrad mit einem bestimmten Timestamp an den Default-Destination
		/// </summary>
		/// <param name="yMessageHeader">der Nachrichten-Header, der über der Nachricht steht z.B. "qb-apa" --> Die einzeilige Nachricht lautet dann "qb-apa: && yMessage"</param>
		/// <param name="ySeverity">"Nominaler" Schweregrad der Nachricht</param>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
		public static void SendMessages(SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			if (_defaultDestination == null)
			{
				return;
			}
			SendMessages(_defaultDestination, (int) 16, ySeverity, yTimeStamp, yMessageHeader, yMessage);
		}
		/// <summary>
		/// sendet eine Nachricht auf einem bestimmten Schweregrad mit einem bestimmten Timestamp
		/// </summary>
		/// <param name="yDestination">der endgültige Ziel-Computer</param>
		/// <param name="ySeverity">"Nominaler" Schweregrad der Nachricht</param>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
		public static void SendMessages(System.Net.IPEndPoint yDestination, SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessage)
		{
			if (yDestination == null)
			{
				return;
			}
			SendMessages(yDestination, (int) 16, ySeverity, yTimeStamp, ParseHeaderFromNachricht(yMessage), yMessage);
		}
		/// <summary>
		/// sendet eine Nachricht auf einem bestimmten Schweregrad mit einem bestimmten Timestamp
		/// </summary>
		/// <param name="yDestination">der endgültige Ziel-Computer</param>
		/// <param name="ySeverity">"Nominaler" Schweregrad der Nachricht</param>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessageHeader">der Nachrichten-Header, der über der Nachricht steht z.B. "qb-apa" --> Die einzeilige Nachricht lautet dann "qb-apa: && yMessage"</param>
		public static void SendMessages(System.Net.IPEndPoint yDestination, SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			if (yDestination == null)
			{
				return;
			}
			SendMessages(yDestination, (int) 16, ySeverity, yTimeStamp, yMessageHeader, yMessage);
		}
		/// <summary>
		/// sendet eine Nachricht auf einem bestimmten Schweregrad mit einem bestimmten Timestamp
		/// </summary>
		/// <param name="yDestination">der endgültige Ziel-Computer</param>
		/// <param name="yFacility">die "Facility" der Nachricht gemäß RFC 3164</param>
		/// <param name="yMessageHeader">der Nachrichten-Header, der über der Nachricht steht z.B. "qb-apa" --> Die einzeilige Nachricht lautet dann "qb-apa: && yMessage"</param>
		/// <param name="ySeverity">"Nominaler" Schweregrad der Nachricht</param>
		/// <param name="yTimeStamp">Zeitpunkt, der als Zeitstempel verwendet werden soll</param>
		/// <param name="yMessage">der Nachrichteninhalt, z.B. "qb-apa: Info message 1"</param>
		public static void SendMessages(System.Net.IPEndPoint yDestination, int yFacility, SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			InternSendMessages(yDestination, yFacility, ySeverity, yTimeStamp, yMessageHeader, yMessage);
        }
        #endregion

       #region private static methods

		/// <summary>
		/// splittet die gesamte uebergebene Information auf einzelne Messages auf, die nicht laenger als 1KB sein sollen
		/// </summary>
		private static string[] GenerateMessages(int yFacility, SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			ArrayList arrayListMessages = new ArrayList();

			// alle Whitespaces am Anfang und am Ende muessen entfernt werden!!!
			string completeMessage = yMessage.Trim();
			// Surrounding whitespace is removed, and a header repeated at the start of the text is
			// cut off. A text that is empty after this produces no packet at all.
			string messageHeader = yMessageHeader.Trim();

			// entfernt den messageHeader vom Fulltext wenn er mit diesem beginnen soll
			if ((yMessageHeader.Length > 0) && (completeMessage.StartsWith(messageHeader))) 
			{
				if (completeMessage.Length > messageHeader.Length)
				{
					completeMessage = completeMessage.Substring(messageHeader.Length);
				}
				else
				{
					completeMessage = "";
				}
			}

			// eine Nachricht kann max. 1024 Bytes lang sein
			string oneMessage = null;
			while(completeMessage.Length > 0)
			{
				if (oneMessage == null)
				{
					// den PRI-Teil zusammenstellen
					oneMessage = CreatePRIPart(yFacility, ySeverity);

					// den timestamp-Teil zusammenstellen
					oneMessage += CreateDateTimeStamp(yTimeStamp);

					// den Hostnamen anfügen
					oneMessage = oneMessage
						+ " "
						+ _hostNameStripped
						+ " "
						+ messageHeader + ":";
				}

				// The limit is counted in characters before encoding, so a multi-byte encoding can
				// make a packet longer than 1024 bytes. Every part repeats PRI, timestamp, host
				// and header. For example, a 2500-character text behind a 40-character prefix
				// becomes three packets with text parts of 984, 984 and 532 characters.
				int maxDataToAdd = 1024 - oneMessage.Length;
				if (maxDataToAdd <= 0)
				{
					// maximale Message-Laenge ausgeschöpft: Message fertig!
					arrayListMessages.Add(oneMessage);
					oneMessage = null;
				}
				else if (completeMessage.Length > maxDataToAdd)
				{
					// nicht die gesamte Message passt in diese Nachricht
					oneMessage += completeMessage.Substring(0, maxDataToAdd);
					completeMessage = completeMessage.Substring(maxDataToAdd);

					// nachdem die Message schon bis zum Maximum gefuellt ist kann sie in jedem Fall zurueckgegeben werden
					arrayListMessages.Add(oneMessage);
					oneMessage = null;
				}
				else if (completeMessage.Length > 0)	// NOT >= !!!
				{
					// der Rest der Nachricht wird hinten drangehaengt
					oneMessage += completeMessage;
					// message zurueckgeben
					arrayListMessages.Add(oneMessage);
					// aus die Maus
					oneMessage = null;
					completeMessage = "";
				}
			}
			// stellt sicher, dass alles zurückgegeben wird
			if (oneMessage != null)
			{
				arrayListMessages.Add(oneMessage);
			}
			
			// wandelt die ArrayList in ein array um
			string[] messages = ( arrayListMessages.ToArray(typeof(String)) as string[]);

			return messages;
		}

		private static string CreatePRIPart(int yFacility, SysLogSeverity ySeverity)
		{
			// Per RFC 3164 the PRI value is facility times 8 plus severity, so facility 16 with a
			// severity value of 6 gives "<134>".
			int priPartCode = 8 * yFacility + (int) ySeverity;
			return string.Format("<{0}>", priPartCode);
        }

		private static string CreateDateTimeStamp(DateTime yTimestamp)
		{
			// The month name comes from en-US, so it reads "Mar" regardless of the machine locale,
			// e.g. "Mar 07 09:05:31".
			return yTimestamp.ToString("MMM", _USCultureInfo) + " "
				+ StringHelpers.PadLeft(yTimestamp.ToString("dd", _USCultureInfo), 2) + " "
				+ yTimestamp.ToString("HH:mm:ss", _USCultureInfo);
		}
		private static void InternSendMessages(System.Net.IPEndPoint yDestination, int yFacility, SysLogSeverity ySeverity, DateTime yTimeStamp, string yMessageHeader, string yMessage)
		{
			try
			{
				// A failed send skips the remaining parts. The error goes only to Trace and never
				// reaches the caller.
				string[] messages = GenerateMessages(yFacility, ySeverity, yTimeStamp, yMessageHeader, yMessage);
				foreach(string message in messages)
				{
					byte[] messageOut = _encoding.GetBytes(message);
					Client.Send(messageOut, messageOut.Length, yDestination);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Fehler:\r\n{0}", new ExceptionInfo(ex)));
			}
		}

		/// <summary>
		/// splittet den ersten Wert vor einem Doppelpunkt "httpd: Error occured" im Beispiel httpd heraus.<br />
		/// Falls ein Doppelpunkt nicht gefunden wird, wird ein leerer Header geliefert
		/// </summary>
		/// <param name="yMessage">der Inhalt, der geparst werden soll: Format: &lt;tag&gt;": "&lt;XML-Content&gt;</param>
		/// <returns>ein leerer string wenn kein Doppelpunkt vorhanden ist, sonst alle Daten vor dem Doppelpunkt</returns>
		private static string ParseHeaderFromNachricht(string yMessage)
		{
			// For example, "httpd: Error occured" gives "httpd". Only the first colon counts, and
			// without a colon the header is empty.
			int idxCol = yMessage.IndexOf(":");

			if (idxCol < 0)
			{
				return "";
			}
			else
			{
				return yMessage.Substring(0, idxCol);
			}
        }
        #endregion

	} // class SysLog
}
