/*
 * Holds when and how update files are fetched automatically: an on/off switch, a customer number,
 * a start time and a window length, a size limit in megabytes, and an optional proxy.
 * ReadFromXmlNode and WriteToXmlNode store every field as an attribute of one XmlNode. The two
 * TimeSpans are converted to and from seconds on the way.
 */
using System;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Internet
{
	/// <summary>
	/// Download der Updatedateien in Zeitfenster konfigurieren
	/// </summary>
	[Serializable]
	public class UpdateAutoDownloadSettings : IXmlNodeSaveable
	{
		#region Fields (7)

		private bool _doAutoDownload;
		private string _calnetecKundenNummer = "";
		/// <summary>
		/// Both TimeSpans default to two hours. The XML fallback repeats this as
		/// TimeSpan.FromHours(2).TotalSeconds, which is 7200 seconds, so both places must change
		/// together.
		/// </summary>
		private TimeSpan _autoDownloadTime = TimeSpan.FromHours(2);
		private TimeSpan _autoDownloadWindowDuration = TimeSpan.FromHours(2);
		/// <summary>
		/// Defaults to 768. The read fallback is cast to long so that the fallback, and therefore
		/// the value read, has the field's type.
		/// </summary>
		private long _limitMB = 768;
		private string _webProxyServer = "";
		private bool _overrideProxySettings;


		#endregion Fields

		#region Properties (7)

		public bool DoAutoDownload
		{
			get
			{
				return _doAutoDownload;
			}
			set
			{
				_doAutoDownload = value;
			}
		}

		public string CalnetecKundenNummer
		{
			get
			{
				return _calnetecKundenNummer;
			}
			set
			{
				_calnetecKundenNummer = value;
			}
		}

		public TimeSpan AutoDownloadTime
		{
			get
			{
				return _autoDownloadTime;
			}
			set
			{
				_autoDownloadTime = value;
			}
		}

		public TimeSpan AutoDownloadWindowDuration
		{
			get
			{
				return _autoDownloadWindowDuration;
			}
			set
			{
				_autoDownloadWindowDuration = value;
			}
		}

		public long LimitMB
		{
			get
			{
				return _limitMB;
			}
			set
			{
				_limitMB = value;
			}
		}

		public bool OverrideProxySettings
		{
			get
			{
				return _overrideProxySettings;
			}
			set
			{
				_overrideProxySettings = value;
			}
		}

		public string WebProxyServer
		{
			get
			{
				return _webProxyServer;
			}
			set
			{
				_webProxyServer = value;
			}
		}

		#endregion Properties

		#region Methods (2)

		// Public Methods (2) 

		public void ReadFromXmlNode(XmlNode yNode)
		{
			_doAutoDownload = XmlHelper.GetAttributeValue("DoAutoDownload", false, yNode);
			// The attribute is spelled CALNETECKundenNummer, which differs in case from the
			// property name. Read and Write must keep using the identical spelling.
			_calnetecKundenNummer = XmlHelper.GetAttributeValue("CALNETECKundenNummer", "", yNode);
			// Stored as seconds in a double. For example, 2 h 30 min is written as 9000 and comes
			// back through FromSeconds as the same TimeSpan, so the fallback must also be given in
			// seconds.
			_autoDownloadTime = TimeSpan.FromSeconds(XmlHelper.GetAttributeValue("AutoDownloadTime", TimeSpan.FromHours(2).TotalSeconds, yNode));
			_autoDownloadWindowDuration = TimeSpan.FromSeconds(XmlHelper.GetAttributeValue("AutoDownloadWindowDuration", TimeSpan.FromHours(2).TotalSeconds, yNode));
			_limitMB = XmlHelper.GetAttributeValue("DownloadLimitMB", (long) 768, yNode);
			_overrideProxySettings = XmlHelper.GetAttributeValue("OverrideProxySettings", false, yNode);
			_webProxyServer = XmlHelper.GetAttributeValue("WebProxyServer", "", yNode);
		}
		
		/// <summary>
		/// The attribute names must match ReadFromXmlNode exactly, including DownloadLimitMB for
		/// the LimitMB property.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("DoAutoDownload", _doAutoDownload, yNode, yDocument);
			XmlHelper.SetAttributeValue("CALNETECKundenNummer", _calnetecKundenNummer, yNode, yDocument);
			XmlHelper.SetAttributeValue("AutoDownloadTime", _autoDownloadTime.TotalSeconds, yNode, yDocument);
			XmlHelper.SetAttributeValue("AutoDownloadWindowDuration", _autoDownloadWindowDuration.TotalSeconds, yNode, yDocument);
			XmlHelper.SetAttributeValue("DownloadLimitMB", _limitMB, yNode, yDocument);
			XmlHelper.SetAttributeValue("OverrideProxySettings", _overrideProxySettings, yNode, yDocument);
			XmlHelper.SetAttributeValue("WebProxyServer", _webProxyServer, yNode, yDocument);
		}

		#endregion Methods
	}
}
