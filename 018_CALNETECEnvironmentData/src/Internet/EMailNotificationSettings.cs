/*
 * Holds the settings for mailing update-problem notifications: whether to send, the SMTP server
 * and optional login, sender and receiver addresses, and eight flags that choose which technical
 * details go into the report. The object is stored as attributes on one XmlNode through
 * IXmlNodeSaveable. ReadFromXmlNode overwrites every field from the node, and WriteToXmlNode
 * writes every field back under the same attribute names, so the two attribute lists must be kept
 * in step. All values and their fallbacks pass through XmlHelper.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Internet
{
	/// <summary>
	/// Konfiguration der EMail-Adresse, an die evtl. Updateprobleme gemeldet werden können.
	/// </summary>
	[Serializable]
	public class EMailNotificationSettings : IXmlNodeSaveable
	{
		#region Constants (2)

		public const string CALNETECMailDomain = "vendor-mail.example";
		public const string CALNETECOldMXServer = "email.vendor-mail.example";

		#endregion Constants

		#region Fields (16)

		/// <summary>
		/// These field initializers are the defaults of a newly created instance. ReadFromXmlNode
		/// reuses them as fallbacks for the technical-info flags, but it passes its own literals
		/// for the eight fields above the Infos group.
		/// </summary>
		private bool _doNotification = true;
		private string _smtpServer = "";
		private string _notificationsSender = "";
		/// <summary>
		/// Only this initializer gives a non-empty receiver. Reading a node that has no
		/// NotificationsReceiver attribute passes an empty string as the fallback instead, so a
		/// loaded object can end up with no receiver.
		/// </summary>
		private string _notificationsReceiver = "notification@vendor-mail.example";
		private bool _useSMTPAuthentication;
		private string _SMTPUserName = "";
		private string _SMTPPassword = "";
		private bool _notificationsSenderAuto = true;

		// Infos
		private bool _technicalInfosOSInfoMin = true;
		/// <summary>
		/// This is the only technical-info flag that starts false; the other seven start true.
		/// </summary>
		private bool _technicalInfosOSInfoDetails;
		private bool _technicalInfosDriveSpace = true;
		private bool _technicalInfosCALNETECLizenzen = true;
		private bool _technicalInfosPELMETRADetailInfos = true;
		private bool _technicalInfosClients = true;
		private bool _technicalInfosNetwork = true;
		private bool _technicalInfosSQL = true;

		#endregion Fields

		#region Properties (16)

		/// <summary>
		/// Benachrichtigung beim Update versenden odre nicht
		/// </summary>
		public bool DoNotify
		{
			get
			{
				return _doNotification;
			}
			set
			{
				_doNotification = value;
			}
		}

		/// <summary>
		/// SMTP-Server für den Versand der Benachrichtigungen
		/// </summary>
		public string SmtpServer
		{
			get
			{
				return _smtpServer;
			}
			set
			{
				_smtpServer = value;
			}
		}

		/// <summary>
		/// EMail-Adresse für den Absender
		/// </summary>
		public string NotificationSenderManuell
		{
			get
			{
				return _notificationsSender;
			}
			set
			{
				_notificationsSender = value;
			}
		}


		/// <summary>
		/// EMail-Adresse für den Empfänger (etwaige Probleme-Bericht)
		/// </summary>
		public string NotificationReceiver
		{
			get
			{
				return _notificationsReceiver;
			}
			set
			{
				_notificationsReceiver = value;
			}
		}

		public bool UseSMTPAuthentication
		{
			get
			{
				return _useSMTPAuthentication;
			}
			set
			{
				_useSMTPAuthentication = value;
			}
		}

		public string SMTPUserName
		{
			get
			{
				return _SMTPUserName;
			}
			set
			{
				_SMTPUserName = value;
			}
		}

		public string SMTPPassword
		{
			get
			{
				return _SMTPPassword;
			}
			set
			{
				_SMTPPassword = value;
			}
		}

		public bool NotificationSenderAuto
		{
			get
			{
				return _notificationsSenderAuto;
			}
			set
			{
				_notificationsSenderAuto = value;
			}
		}
		
		public bool TechnicalInfosOSInfoMin
		{
			get
			{
				return _technicalInfosOSInfoMin;
			}
			set
			{
				_technicalInfosOSInfoMin = value;
			}
		}

		public bool TechnicalInfosOSInfoDetails
		{
			get
			{
				return _technicalInfosOSInfoDetails;
			}
			set
			{
				_technicalInfosOSInfoDetails = value;
			}
		}

		public bool TechnicalInfosDriveSpace
		{
			get
			{
				return _technicalInfosDriveSpace;
			}
			set
			{
				_technicalInfosDriveSpace = value;
			}
		}

		public bool TechnicalInfosCALNETECLizenzen
		{
			get
			{
				return _technicalInfosCALNETECLizenzen;
			}
			set
			{
				_technicalInfosCALNETECLizenzen = value;
			}
		}

		public bool TechnicalInfosPELMETRADetailInfos
		{
			get
			{
				return _technicalInfosPELMETRADetailInfos;
			}
			set
			{
				_technicalInfosPELMETRADetailInfos = value;
			}
		}

		public bool TechnicalInfosClients
		{
			get
			{
				return _technicalInfosClients;
			}
			set
			{
				_technicalInfosClients = value;
			}
		}

		public bool TechnicalInfosNetwork
		{
			get
			{
				return _technicalInfosNetwork;
			}
			set
			{
				_technicalInfosNetwork = value;
			}
		}

		public bool TechnicalInfosSQL
		{
			get
			{
				return _technicalInfosSQL;
			}
			set
			{
				_technicalInfosSQL = value;
			}
		}

		#endregion Properties

		#region Methods (2)

		// Public Methods (2) 

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// This default instance exists only to supply the fallback for each technical-info
			// flag. Changing a field initializer therefore changes both the default of a new
			// object and the value used when the matching attribute is missing.
			EMailNotificationSettings defaults = new EMailNotificationSettings();
			// The first eight fallbacks are literals. Each matches its field initializer except
			// NotificationsReceiver, whose fallback is an empty string.
			_doNotification = XmlHelper.GetAttributeValue("DoNotification", true, yNode);
			_smtpServer = XmlHelper.GetAttributeValue("SMTPServer", "", yNode);
			_notificationsSender = XmlHelper.GetAttributeValue("NotificationsSender", "", yNode);
			_notificationsReceiver = XmlHelper.GetAttributeValue("NotificationsReceiver", "", yNode);
			_useSMTPAuthentication = XmlHelper.GetAttributeValue("UseSMTPAuthentication", false, yNode);
			_SMTPUserName = XmlHelper.GetAttributeValue("SMTPUserName", "", yNode);
			_SMTPPassword = XmlHelper.GetAttributeValue("SMTPPassword", "", yNode);
			_notificationsSenderAuto = XmlHelper.GetAttributeValue("NotificationsSenderAuto", true, yNode);
			// The attribute is named TechnicalInfosOSInfo, without the Min suffix of the field.
			// Renaming it on only the read side or only the write side would lose the stored value
			// on the next load.
			_technicalInfosOSInfoMin = XmlHelper.GetAttributeValue("TechnicalInfosOSInfo", defaults._technicalInfosOSInfoMin, yNode);
			_technicalInfosOSInfoDetails = XmlHelper.GetAttributeValue("TechnicalInfosOSInfoDetails", defaults._technicalInfosOSInfoDetails, yNode);
			_technicalInfosDriveSpace = XmlHelper.GetAttributeValue("TechnicalInfosDriveSpace", defaults._technicalInfosDriveSpace, yNode);
			_technicalInfosCALNETECLizenzen = XmlHelper.GetAttributeValue("TechnicalInfosCALNETECLizenzen", defaults._technicalInfosCALNETECLizenzen, yNode);
			_technicalInfosPELMETRADetailInfos = XmlHelper.GetAttributeValue("TechnicalInfosPELMETRADetailInfos", defaults._technicalInfosPELMETRADetailInfos, yNode);
			_technicalInfosClients = XmlHelper.GetAttributeValue("TechnicalInfosClients", defaults._technicalInfosClients, yNode);
			_technicalInfosNetwork = XmlHelper.GetAttributeValue("TechnicalInfosNetwork", defaults._technicalInfosNetwork, yNode);
			_technicalInfosSQL = XmlHelper.GetAttributeValue("TechnicalInfosSQL", defaults._technicalInfosSQL, yNode);
		}

		/// <summary>
		/// Writes all sixteen fields unconditionally, including false flags and empty strings. The
		/// attribute names mirror ReadFromXmlNode one for one.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("DoNotification", _doNotification, yNode, yDocument);
			XmlHelper.SetAttributeValue("SMTPServer", _smtpServer, yNode, yDocument);
			XmlHelper.SetAttributeValue("NotificationsSender", _notificationsSender, yNode, yDocument);
			XmlHelper.SetAttributeValue("NotificationsReceiver", _notificationsReceiver, yNode, yDocument);
			XmlHelper.SetAttributeValue("UseSMTPAuthentication", _useSMTPAuthentication, yNode, yDocument);
			XmlHelper.SetAttributeValue("SMTPUserName", _SMTPUserName, yNode, yDocument);
			XmlHelper.SetAttributeValue("SMTPPassword", _SMTPPassword, yNode, yDocument);
			XmlHelper.SetAttributeValue("NotificationsSenderAuto", _notificationsSenderAuto, yNode, yDocument);

			XmlHelper.SetAttributeValue("TechnicalInfosOSInfo", _technicalInfosOSInfoMin, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosOSInfoDetails", _technicalInfosOSInfoDetails, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosDriveSpace", _technicalInfosDriveSpace, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosCALNETECLizenzen", _technicalInfosCALNETECLizenzen, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosPELMETRADetailInfos", _technicalInfosPELMETRADetailInfos, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosClients", _technicalInfosClients, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosNetwork", _technicalInfosNetwork, yNode, yDocument);
			XmlHelper.SetAttributeValue("TechnicalInfosSQL", _technicalInfosSQL, yNode, yDocument);
		}

		#endregion Methods
	}
}
