/*
 * Handles a service's outbound internet tasks. It stores e-mail and auto-update settings and
 * timestamps as XML or invariant-culture text under the configuration namespace's "Internet" node.
 * It reports the host's IP address through an AutoUpdateProvider when that address changes, sends
 * notification mails over SMTP with an optional technical-info attachment, and checks for,
 * downloads and applies update packages. Every property read or write goes through
 * CommonNamespace, and errors are collected in ExceptionListener objects and written to debug log
 * channels rather than thrown. The scheduled update path runs StartUpdateAutoDownload, which
 * checks the settings, two pause intervals and a daily window, then runs
 * InternDownloadUpdateAndProcess asynchronously; the completion callback stores the check
 * timestamps that later calls read.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using System.Text;
using System.Threading;
using System.Net.Mail;
using Microsoft.Win32;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using CALNETEC.WebService.Login;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.DNS;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Delegates;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Environment;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.UpdatePackages;

using CALNETEC.CAClient.Web.Remoting;

using System.Xml.Serialization;
using CALNETEC.Globalization.Remoting;
using CALNETEC.CoreAdmin.AutoUpdate;

namespace CALNETEC.CoreAdmin
{
	using CAClient = CALNETEC.CAClient.Remoting;
	/// <summary>
	/// Derives from MarshalByRefObject, so callers in other application domains or remoting
	/// contexts work on this one instance by reference. Apart from the fields set up in the
	/// constructor, all state lives in the configuration store.
	/// </summary>
	public class InternetTrafficManager : MarshalByRefObject, IInternetTrafficManager
	{
		/// <summary>
		/// Returned when no effective URL is stored, and also the value the
		/// EffectiveCurrentVersionURL setter turns into an empty stored string. The field is static
		/// and writable, so a change here affects every instance at its next read.
		/// </summary>
		public static string DefaultWebSiteCurrentVersionInfoUrl = "http://www.vendor.example/CurrentVersion.xml";

		/// <summary>
		/// Supplies the configuration store, license manager, directories, update package manager
		/// and inactivity manager used throughout the class.
		/// </summary>
		private CAServiceRunTimeEnvironment			_rtEnvironment;

		/// <summary>
		/// Separate debug channels for IP submission, mail sending and auto-update. Some messages
		/// log to a channel of another area; for example, the free-space timestamp properties write
		/// to the auto-update channel.
		/// </summary>
		private DebugLog.LogChannel					_logChannelASI = DebugLog.LogChannel.GetLogChannel("AutoSubmitIP");
		private DebugLog.LogChannel					_logChannelSE = DebugLog.LogChannel.GetLogChannel("SendEMail");
		private DebugLog.LogChannel					_logChannelAU = DebugLog.LogChannel.GetLogChannel("AutoUpdate");

		/// <summary>
		/// Looks up the configuration namespace for Guid.Empty on every access instead of caching
		/// it, so each property read or write makes two InfoManager calls.
		/// </summary>
		internal InfoNamespace CommonNamespace
		{
			get
			{
				PathTeller yTeller = _rtEnvironment.Environment.InfoManager.GetConfigurationPathTeller(Guid.Empty);
				return _rtEnvironment.Environment.InfoManager.GetInfoNamespace(yTeller);
			}
		}

		/// <summary>
		/// Store paths for every persisted value, each one a child of the "Internet" node. They are
		/// built once in the constructor and not reassigned.
		/// </summary>
		InfoNodePath				_doAutoIPSubmit;
		InfoNodePath				_updateAutoDownloadSettings;
		InfoNodePath				_lastIPSubmitted;
		InfoNodePath				_lastTimeWarningForFreeSpace;
		InfoNodePath				_internetRootPath;
		InfoNodePath				_notificationSettingsPath;
		InfoNodePath				_lastCheckDownload;
		InfoNodePath				_lastCheckOK;
		InfoNodePath				_lastTechnicalInfos;
		InfoNodePath				_lastCheckFreeSpaceOK;
		InfoNodePath				_lastCheckDataBaseSizeOK;
		InfoNodePath				_lastTimeMessageCheckFreeSpaceERROR;
		InfoNodePath				_lastTimeMessageCheckDataBaseSizeERROR;
		InfoNodePath				_lastDownloadedFile;
		InfoNodePath				_effectiveCurrentVersionURL;

		bool						_downloading;
		/// <summary>
		/// Guards InternDownloadUpdateAndProcess through Monitor.TryEnter. A second concurrent run,
		/// whether scheduled or manual, returns null at once instead of waiting.
		/// </summary>
		object						_lockObjectForDownloading = new object();

		/// <summary>
		/// Bound in the constructor to the parameterless InternDownloadUpdateAndProcess, so
		/// StartUpdateAutoDownload can run it through BeginInvoke. The same delegate instance must
		/// be used for EndInvoke in the completion callback.
		/// </summary>
		BoolGetterDelegate			_startUpdateDownloadDelegate;


		public InternetTrafficManager(CAServiceRunTimeEnvironment yRTEnv)
		{
			_rtEnvironment = yRTEnv;

			_internetRootPath = new InfoNodePath("Internet");
			_doAutoIPSubmit = _internetRootPath + "AutoIPSubmit";
			_lastIPSubmitted = _internetRootPath + "LastIPSubmit";
			_lastTimeWarningForFreeSpace = _internetRootPath + "LastTimeWarningForFreeSpace";
			_notificationSettingsPath = _internetRootPath + "Notification";
			_updateAutoDownloadSettings = _internetRootPath + "UpdateAutoDownload";
			_lastCheckDownload = _internetRootPath + "LastCheckForDownloadsDateTime";
			_lastCheckOK = _internetRootPath + "LastCheckForDownloadsOKDateTime";
			_lastTechnicalInfos = _internetRootPath + "LastTechnicalInfos";
			_lastCheckFreeSpaceOK = _internetRootPath + "LastCheckFreeSpaceOK";
			_lastCheckDataBaseSizeOK = _internetRootPath + "LastCheckDataBaseSizeOK";
			_lastTimeMessageCheckFreeSpaceERROR = _internetRootPath + "LastCheckFreeSpaceERRORDateTime";
			_lastTimeMessageCheckDataBaseSizeERROR = _internetRootPath + "LastCheckDataBaseSizeERRORDateTime";
			_lastDownloadedFile = _internetRootPath + "LastDownloadedFileDateTime";
			_effectiveCurrentVersionURL = _internetRootPath + "EffectiveCurrentVersionURL";

			_startUpdateDownloadDelegate = new BoolGetterDelegate(this.InternDownloadUpdateAndProcess);
		}

		// *** INFORMATIONS-MANAGEMENT ***
		public EMailNotificationSettings GetEMailNotificationSettings()
		{
			// The freshly constructed object supplies the defaults: it is serialized under a
			// "Settings" node, and that XML text is passed to GetInfo as its default argument.
			EMailNotificationSettings abres = new EMailNotificationSettings();
			ExceptionListener listener = new ExceptionListener("GetEMailNotificationSettings");

			try 
			{
				XmlDocument doc = new XmlDocument();
				XmlHelper.WriteToSubNode(abres, "Settings", doc, doc);

				StringWriter sr = new StringWriter();
				doc.Save(sr);
				sr.Flush();
				string info = sr.ToString();
				sr.Close();

				// The returned XML is parsed and copied back into the same object. If parsing or
				// filling throws, the object keeps its defaults or whatever was filled before the
				// failure, and the error is only logged.
				string dbinfo = CommonNamespace.GetInfo(_notificationSettingsPath, info, listener);
                doc = new XmlDocument();
                doc.LoadXml(dbinfo);
                XmlHelper.FillFromSubNode(abres, "Settings", doc);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelSE,"Fehler beim Laden der EMailNotificationSettings:\r\n" + listener);
			}

			return abres;
		}

		public bool SetEMailNotificationSettings(EMailNotificationSettings ySettings, Guid ySessionID)
		{
			bool abres = false;
			ExceptionListener listener = new ExceptionListener("SetEMailNotificationSettings");

			try 
			{
				// Serializes the settings under the "Settings" subnode the getter reads back. The
				// settings are stored under the caller's session ID, whereas every other setter
				// here passes Guid.Empty. The method returns false if serialization throws or
				// SetInfo reports failure.
				XmlDocument doc = new XmlDocument();
				XmlHelper.WriteToSubNode(ySettings, "Settings", doc, doc);

				StringWriter sr = new StringWriter();
				doc.Save(sr);
				sr.Flush();
				string info = sr.ToString();
				sr.Close();

				abres = CommonNamespace.SetInfo(ySessionID, _notificationSettingsPath, info, listener);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelSE,"Fehler beim Speichern der EMailNotificationSettings:\r\n" + listener);
			}

			return abres;
		}

		public bool SetUpdateAutoDownloadSettings(UpdateAutoDownloadSettings ySettings)
		{
			// Stored with Guid.Empty as the session. Unlike the e-mail setter, a throw from the
			// XML helper here is not caught and reaches the caller.
			string info = XmlHelper.WriteToStringAsXmlDocument(ySettings);
			ExceptionListener listener = new ExceptionListener("SetUpdateAutoDownloadSettings");
			bool abres = CommonNamespace.SetInfo(Guid.Empty, _updateAutoDownloadSettings, info, listener);
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelAU,"Fehler:\r\n{0}", listener);
			}
			return abres;
		}

		public UpdateAutoDownloadSettings GetUpdateAutoDownloadSettings()
		{
			UpdateAutoDownloadSettings abres = new UpdateAutoDownloadSettings();
			// A default instance is serialized to serve as GetInfo's default argument. A null or
			// empty result leaves the defaults untouched; a parse error is logged, and the
			// defaults or a partial fill are returned.
			string abinfo = XmlHelper.WriteToStringAsXmlDocument(abres);

			ExceptionListener listener = new ExceptionListener("GetUpdateAutoDownloadSettings");
			string dbinfo = CommonNamespace.GetInfo(_updateAutoDownloadSettings, abinfo, listener);

			try
			{
				if (dbinfo != null && dbinfo != "")
				{
					XmlHelper.FillFromStringAsXmlDocument(abres, dbinfo);
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelAU,"Fehler:\r\n{0}", listener);
			}

			return abres;
		}

		// *** AUTOSUBMITIP ***
		public void SubmitIPAddress()
		{
			// Does nothing unless the stored AutoIPSubmit flag is set. Each call fetches the
			// current version info from the web and lets AutoUpdateProvider pick a provider from
			// it and the settings; that one provider both reports the current IP address and
			// receives the submission.
			if (this.AutoSubmitIPAddress)
			{
				UpdateAutoDownloadSettings settings = GetUpdateAutoDownloadSettings();
				CAClient.WebSiteCurrentVersionInfo wsCurrentVersion = GetCurrentVersionInfo(settings);
				AutoUpdateProvider aup = AutoUpdateProvider.GetNeededAUProvider(settings, wsCurrentVersion);

				DebugLog.WriteLine(this._logChannelASI,"Ermittle IP-Adresse...");
				string ipAddress = GetCurrentIPAddress(aup);
				DebugLog.WriteLine(this._logChannelASI,"IP-Adresse ermittelt: {0}", ipAddress);
				string lastSubmitted = this.LastIPAddressSubmitted;
				if (ipAddress != lastSubmitted)
				{
					DebugLog.WriteLine(this._logChannelASI,"Zuletzt übermittelte IP-Adresse war {0}, übermittle daher Änderung.", lastSubmitted);
					DoSubmitIPAddress(ipAddress, aup);
				}
				else
				{
					DebugLog.WriteLine(this._logChannelASI,"Zuletzt übermittelte IP-Adresse war identisch.");
				}
			}
		}
		public bool AutoSubmitIPAddress
		{
			get
			{
				ExceptionListener listener = new ExceptionListener("AutoSubmitIPAddress_GET");
				// Defaults to false, and every read writes the current state to the debug log.
				bool abres = CommonNamespace.GetInfo(_doAutoIPSubmit, false, listener);
				DebugLog.WriteLine(this._logChannelASI, "AUTOSUBMITIP IST {0}!!!",
					(abres ? "AKTIVIERT" : "NICHT AKTIVIERT"));
				return abres;
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("AutoSubmitIPAddress_SET");
				CommonNamespace.SetInfo(Guid.Empty, _doAutoIPSubmit, value, listener);
				return;
			}
		}
		public string LastIPAddressSubmitted
		{
			get
			{
				ExceptionListener listener = new ExceptionListener("LastIPAddressSubmitted_GET");
				return CommonNamespace.GetInfo(_lastIPSubmitted, "0.0.0.0", listener);
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastIPAddressSubmitted_SET");
				CommonNamespace.SetInfo(Guid.Empty, _lastIPSubmitted, value, listener);
				return;
			}
		}
		public string EffectiveCurrentVersionURL
		{
			get
			{
				ExceptionListener listener = new ExceptionListener("EffectiveCurrentVersionURL_GET");
				// A stored value that is null, empty or whitespace counts as unset and yields the
				// static default.
				string abres = CommonNamespace.GetInfo(_effectiveCurrentVersionURL, "", listener);
				if (StringHelpers.IsNullOrEmptyTrimmed(abres))
				{
					return DefaultWebSiteCurrentVersionInfoUrl;
				}
				return abres;
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("EffectiveCurrentVersionURL_SET");
				string v = value;
				// Storing the default as an empty string keeps the getter tied to
				// DefaultWebSiteCurrentVersionInfoUrl, so later reads return whatever that field
				// holds at the time.
				if (v == DefaultWebSiteCurrentVersionInfoUrl)
				{
					v = "";
				}
				CommonNamespace.SetInfo(Guid.Empty, _effectiveCurrentVersionURL, v, listener);
				return;
			}
		}
		
		// *** Warnung wegen zu wenig Platz ***
		public DateTime LastTimeWarningForFreeSpace
		{
			get
			{
				ExceptionListener listener = new ExceptionListener("LastTimeWarningForFreeSpace_GET");
				string abinfo;
				try
				{
					// The default is DateTime.MinValue in invariant "G" form (01/01/0001
					// 00:00:00), which parses back with the same format, so an instance that never
					// warned reports MinValue. Text that fails ParseExact ends in the catch, and
					// the getter returns DateTime.MaxValue.
					// SendMessageBecauseOfTooLessSpaceForAutoUpdateDownload sees that value as a
					// warning still in the future and sends nothing.
					DateTime ab = DateTime.MinValue;
					abinfo = ab.ToString("G", CultureInfo.InvariantCulture);
					abinfo = CommonNamespace.GetInfo(_lastTimeWarningForFreeSpace, abinfo, listener);
					ab = DateTime.ParseExact(abinfo, "G", CultureInfo.InvariantCulture, DateTimeStyles.None);
					return ab;
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
				return DateTime.MaxValue;
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastTimeWarningForFreeSpace_SET");
				// Written in the same invariant "G" format the getter parses; seconds are kept,
				// but fractions of a second are lost.
				CommonNamespace.SetInfo(Guid.Empty, _lastTimeWarningForFreeSpace, value.ToString("G", CultureInfo.InvariantCulture), listener);
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
			}
		}
		
		// *** Speicher-Check ***
		public bool LastCheckFreeSpaceOK
		{
			get
			{
				ExceptionListener yListener = new ExceptionListener("LastCheckFreeSpaceOK");
				// Defaults to true, so before any check has run the state reads as OK.
				return (bool)(CommonNamespace.GetInfo(_lastCheckFreeSpaceOK, true, yListener));
			}
			set
			{
				ExceptionListener yListener = new ExceptionListener("LastCheckFreeSpaceOK");
				CommonNamespace.SetInfo(Guid.Empty, _lastCheckFreeSpaceOK, value, yListener);
				return;
			}
		}
		
		// *** Datenbankgrößen-Check ***
		public bool LastCheckDatabaseSizeOK
		{
			get
			{
				ExceptionListener yListener = new ExceptionListener("LastCheckDatabaseSizeOK");
				// Same default of true as LastCheckFreeSpaceOK, but errors in the listener are
				// written to the debug log on both read and write.
				bool abres = (bool)(CommonNamespace.GetInfo(_lastCheckDataBaseSizeOK, true, yListener));
				yListener.DebugLogIfCatchedExceptions();
				return abres;
			}
			set
			{
				ExceptionListener yListener = new ExceptionListener("LastCheckDatabaseSizeOK");
				CommonNamespace.SetInfo(Guid.Empty, _lastCheckDataBaseSizeOK, value, yListener);
				yListener.DebugLogIfCatchedExceptions();
				return;
			}
		}

		// *** Interne Infos ***
		public DateTime LastTimeMessageCheckFreeSpaceERROR
		{
			get
			{
				// Same pattern as LastTimeWarningForFreeSpace: MinValue when nothing is stored,
				// and MaxValue when the stored text does not parse with the invariant "G" format.
				ExceptionListener listener = new ExceptionListener("LastTimeMessageCheckFreeSpaceERROR");
				string abinfo;
				try
				{
					DateTime abres = DateTime.MinValue;
					abinfo = abres.ToString("G", CultureInfo.InvariantCulture);
					abinfo = CommonNamespace.GetInfo(_lastTimeMessageCheckFreeSpaceERROR, abinfo, listener);
					abres = DateTime.ParseExact(abinfo, "G", CultureInfo.InvariantCulture, DateTimeStyles.None);
					return abres;
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
				return DateTime.MaxValue;
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastTimeMessageCheckFreeSpaceERROR");
				CommonNamespace.SetInfo(Guid.Empty, _lastTimeMessageCheckFreeSpaceERROR, value.ToString("G", CultureInfo.InvariantCulture), listener);
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
				return;
			}
		}
		public DateTime LastTimeMessageCheckDataBaseSizeERROR
		{
			get
			{
				// Same rules as the free-space variant, kept under its own store entry.
				ExceptionListener listener = new ExceptionListener("LastTimeMessageCheckDataBaseSizeERROR");
				string abinfo;
				try
				{
					DateTime abres = DateTime.MinValue;
					abinfo = abres.ToString("G", CultureInfo.InvariantCulture);
					abinfo = CommonNamespace.GetInfo(_lastTimeMessageCheckDataBaseSizeERROR, abinfo, listener);
					abres = DateTime.ParseExact(abinfo, "G", CultureInfo.InvariantCulture, DateTimeStyles.None);
					return abres;
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
				return DateTime.MaxValue;
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastTimeMessageCheckDataBaseSizeERROR");
				CommonNamespace.SetInfo(Guid.Empty, _lastTimeMessageCheckDataBaseSizeERROR, value.ToString("G", CultureInfo.InvariantCulture), listener);
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannelAU, "Fehler: {0}", listener);
				}
				return;
			}
		}
		public DateTime LastCheckForDownloads
		{
			get
			{
				// The default is MinValue in invariant "G" form. The text is read with
				// DateTime.Parse and no catch, so a value that does not parse throws to the
				// caller, such as the interval check in StartUpdateAutoDownload.
				string abinfo = DateTime.MinValue.ToString("G", CultureInfo.InvariantCulture);
				ExceptionListener listener = new ExceptionListener("LastCheckForDownloads_GET");
				return DateTime.Parse(CommonNamespace.GetInfo(_lastCheckDownload, abinfo, listener), CultureInfo.InvariantCulture);
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastCheckForDownloads_SET");
				CommonNamespace.SetInfo(Guid.Empty, _lastCheckDownload, value.ToString("G", CultureInfo.InvariantCulture), listener);
				return;
			}
		}
		public DateTime LastDownloadedFile
		{
			get
			{
				// Set to DateTime.Now only after a run whose downloads and processing both
				// succeeded; storage and parsing follow LastCheckForDownloads.
				string abinfo = DateTime.MinValue.ToString("G", CultureInfo.InvariantCulture);
				ExceptionListener listener = new ExceptionListener("LastDownloadedFile_GET");
				return DateTime.Parse(CommonNamespace.GetInfo(_lastDownloadedFile, abinfo, listener), CultureInfo.InvariantCulture);
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastDownloadedFile_SET");
				CommonNamespace.SetInfo(Guid.Empty, _lastDownloadedFile, value.ToString("G", CultureInfo.InvariantCulture), listener);
				return;
			}
		}
		public DateTime LastCheckOK
		{
			get
			{
				// Set only by the completion callback of a scheduled run that returned true;
				// StartUpdateAutoDownload skips checks for three hours after it.
				string abinfo = DateTime.MinValue.ToString("G", CultureInfo.InvariantCulture);
				ExceptionListener listener = new ExceptionListener("LastCheckOK_GET");
				return DateTime.Parse(CommonNamespace.GetInfo(_lastCheckOK, abinfo, listener), CultureInfo.InvariantCulture);
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastCheckOK_SET");
				CommonNamespace.SetInfo(Guid.Empty, _lastCheckOK, value.ToString("G", CultureInfo.InvariantCulture), listener);
				return;
			}
		}
		public DateTime LastTechnicalInfos
		{
			get
			{
				// Stored and parsed the same way as LastCheckForDownloads.
				string abinfo = DateTime.MinValue.ToString("G", CultureInfo.InvariantCulture);
				ExceptionListener listener = new ExceptionListener("LastTechnicalInfos_GET");
				return DateTime.Parse(CommonNamespace.GetInfo(_lastTechnicalInfos, abinfo, listener), CultureInfo.InvariantCulture);
			}
			set
			{
				ExceptionListener listener = new ExceptionListener("LastTechnicalInfos_SET");
				CommonNamespace.SetInfo(Guid.Empty, _lastTechnicalInfos, value.ToString("G", CultureInfo.InvariantCulture), listener);
				return;
			}
		}

		public bool DoNotify
		{
			get
			{
				// Loads the full notification settings from the store on every read.
				return GetEMailNotificationSettings().DoNotify;
			}
		}

		private void FillRetrievSettings(EMailNotificationSettings ySource, CoreAdmin.InfoRetrieval.RetrieveSettingsElt yDest)
		{
			// Copies each TechnicalInfos flag, so the attached report contains only the sections
			// enabled in the notification settings.
			yDest.Clients = ySource.TechnicalInfosClients;
			yDest.DriveSpace = ySource.TechnicalInfosDriveSpace;
			yDest.CALNETECLizenzen = ySource.TechnicalInfosCALNETECLizenzen;
			yDest.PELMETRAInfoDetails = ySource.TechnicalInfosPELMETRADetailInfos;
			yDest.Network = ySource.TechnicalInfosNetwork;
			yDest.OSInfoMin = ySource.TechnicalInfosOSInfoMin;
			yDest.OSInfoDetails = ySource.TechnicalInfosOSInfoDetails;
			yDest.SQL = ySource.TechnicalInfosSQL;
		}


		private string GetCurrentIPAddress(AutoUpdateProvider yAUP)
		{
			string abres = "0.0.0.0";
			ExceptionListener listener = new ExceptionListener("GetCurrentIPAddress");

			// The provider records failures in the listener. These are only logged here, and the
			// provider's return value is passed on unchanged.
			abres = yAUP.GetCurrentIPAddress(listener);

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelASI,"Fehler:\r\n{0}", listener);
			}

			return abres;
		}
		private bool DoSubmitIPAddress(string yIPAddress, AutoUpdateProvider yAUP)
		{
			bool abres = false;

			try
			{
				// All license holders are sent to the provider together with the address. Only a
				// successful submission is stored and written to the event log, so after a failure
				// the stored address still differs and the next SubmitIPAddress call retries.
				LizenzHolder[] holders = _rtEnvironment.Environment.LizenzManager.GetLizenzHolders();
				abres = yAUP.SubmitIPInfos(holders, yIPAddress);

				if (abres)
				{
					this.LastIPAddressSubmitted = yIPAddress;
					CAEventLog.WriteCoreAdminInfo(
						string.Format("Folgende IP-Adresse wurde submitted: {0}", yIPAddress), "AutoSubmitIP");
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(this._logChannelASI,"Fehler:\r\n{0}", new ExceptionInfo(ex));
			}

			return abres;
		}

		// *** Technische Informationen ***
		public string GetTechnicalInfosText(CoreAdmin.InfoRetrieval.RetrieveSettingsElt ySettings)
		{
			// Returns an empty string when the inactivity manager throws; the mail attachment then
			// contains just a line break.
			string abres = "";

			try
			{
				abres = _rtEnvironment.InactivityManager.GetDirectRetrievalText(ySettings);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(this._logChannelSE,"Fehler:\r\n{0}", new ExceptionInfo(ex));
			}

			return abres;
		}

		bool IInternetTrafficManager.SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, System.Net.Mail.MailPriority yPriority) 
		{
			// Every explicit interface overload ends in the full public overload. Those without a
			// listener create their own, and those without the attach flag send no technical
			// infos.
			ExceptionListener listener = new ExceptionListener("SendNotificationEMail");
			return SendNotificationEMail(yNotificationModule, yNotificationModulePostFix, yEMailText, ySubject, yPriority, false, listener);
		}
		bool IInternetTrafficManager.SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject,   System.Net.Mail.MailPriority yPriority, CALNETEC.Common.Exceptions.ExceptionListener yListener) 
		{
			return SendNotificationEMail(yNotificationModule, yNotificationModulePostFix, yEMailText, ySubject, yPriority, false, yListener);
		}
		bool IInternetTrafficManager.SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject,   System.Net.Mail.MailPriority yPriority, bool yAttachTechnicalInfos, CALNETEC.Common.Exceptions.ExceptionListener yListener) 
		{
			return SendNotificationEMail(yNotificationModule, yNotificationModulePostFix, yEMailText, ySubject, yPriority, yAttachTechnicalInfos, yListener);
		}
		public bool SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, MailPriority yPriority, bool yAttachTechnicalInfos) 
		{
			ExceptionListener listener = new ExceptionListener("SendNotificationEMail");
			return SendNotificationEMail(yNotificationModule, yNotificationModulePostFix, yEMailText, ySubject, yPriority, yAttachTechnicalInfos, listener);
		}
		public bool SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, MailPriority yPriority, bool yAttachTechnicalInfos, ExceptionListener yListener)
		{
			// Returns false at once when notifications are disabled, without adding anything to
			// the caller's listener.
			EMailNotificationSettings settings = GetEMailNotificationSettings();
			if (!settings.DoNotify)
			{
				return false;
			}

			bool abres = false;
			string techInfoFileName = "";

			ExceptionListener listener = new ExceptionListener("SendNotificationEMail");
			try
			{

				StringBuilder replaceBuilder = new StringBuilder();
				foreach (char c in ySubject)
				{
					if ((! char.IsControl(c)) && (c!='\0') && (c!='\r') && (c!='\n'))
					{
						if (char.IsWhiteSpace(c)) replaceBuilder.Append(" ");
						else replaceBuilder.Append(c);
					}
				}
				string replaceString = replaceBuilder.ToString ();

				using (MailMessage message = new MailMessage ())
				{
					// The manual sender is used unless automatic sender is enabled or no receiver
					// is set.
					string sender = settings.NotificationSenderManuell;

					string signature = "";

					string receiver = settings.NotificationReceiver;

					// The generated display name joins module, license text and postfix with
					// underscores. Spaces stay, '&' becomes "und", dots are dropped, letters and
					// digits stay, anything else becomes '_', and runs of underscores are then
					// collapsed. For example, "AU", "X&Y 1.0" and "LESS_SPACE" give "AU_XundY
					// 10_LESS_SPACE". With an empty receiver the mail goes to the sender, which is
					// the generated address only when automatic sender is on.
					if ((settings.NotificationSenderAuto) || (receiver == ""))
					{
						string lizenzText = _rtEnvironment.Environment.LizenzManager.GetLizenzText(0);
						signature = string.Format("{0}_{1}_{2}", yNotificationModule, lizenzText, yNotificationModulePostFix);
						StringBuilder sb = new StringBuilder();
						foreach (char ch in signature)
						{
							if (ch == ' ') sb.Append(" ");
							else if (ch == '&') sb.Append("und");
							else if (ch == '.') {}
							else if (char.IsLetterOrDigit(ch)) sb.Append(ch);
							else sb.Append("_");
						}
						signature = sb.ToString ();
						while (signature.IndexOf ("__") >= 0) {signature = signature.Replace ("__", "_");}
						signature += " <WincausNotification@vendor.example>";
						if (settings.NotificationSenderAuto) {sender = signature;}
						if (receiver == "") {receiver = sender;}
					}
					
					// MailAddress throws for an empty or malformed sender or receiver. That lands
					// in the outer catch, and the method returns false.
					message.From = new MailAddress (sender);
					message.To.Add (new MailAddress (receiver));
					message.Subject = replaceString;
					message.BodyEncoding = System.Text.Encoding.GetEncoding (1252);
					message.Priority = yPriority;
					message.Body = yEMailText;

					if (yAttachTechnicalInfos)
					{
						// AutoDelete is switched off, so the temp file survives disposal of the
						// stream and can be attached by path. The finally block below deletes it
						// after the MailMessage, and with it the attachment, has been disposed.
						using (TempFileStream tfs = TempFileStream.CreateTempFileStreamWithForcedExtension ("txt"))
						{
							tfs.AutoDelete = false;
							techInfoFileName = tfs.FileName;
							using (StreamWriter tisw = new StreamWriter (tfs, System.Text.Encoding.UTF8))
							{
								CoreAdmin.InfoRetrieval.RetrieveSettingsElt rse = new CoreAdmin.InfoRetrieval.RetrieveSettingsElt();
								FillRetrievSettings (settings, rse);

								tisw.WriteLine (GetTechnicalInfosText (rse));
							}
						}
					}

					if (!StringHelpers.IsNullOrEmptyTrimmed (techInfoFileName))
					{
						message.Attachments.Add(new Attachment(techInfoFileName));
					}

					// A blank server name, or one equal to the fixed host name in this condition
					// ignoring case, is replaced by the MX servers looked up for the matching
					// domain. Otherwise only the configured server is used.
					string smtpServerName = settings.SmtpServer.Trim ();
					string[] smtpServers = new string[] { smtpServerName };
					if (smtpServerName.Trim() == "" || (smtpServerName.Trim().ToUpper() == "mail.vendor.example".Trim().ToUpper()))
					{
						smtpServers = this.GetMXServerByDNS("vendor.example");
					}

					Exception theException = null;

					// Servers are tried in order on port 25 until one Send succeeds. Each failure
					// overwrites theException, so if every server fails, the last server's
					// exception is rethrown and ends up in the listener. SSL and credentials are
					// both switched by UseSMTPAuthentication.
					foreach (string smtpServer in smtpServers)
					{
						try
						{
							SmtpClient smtpClient = new SmtpClient(smtpServer, 25);
							smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
							smtpClient.EnableSsl = settings.UseSMTPAuthentication;
							if (settings.UseSMTPAuthentication)
							{
								NetworkCredential nwc = new NetworkCredential(settings.SMTPUserName, settings.SMTPPassword);
								smtpClient.Credentials = nwc;
							}
							smtpClient.Send(message);
							theException = null;
						}
						catch (Exception ex)
						{
							theException = ex;
						}
						if (theException == null)
						{
							break;
						}
					}
					if (theException != null)
					{
						throw theException;
					}



					// Reached only after a successful send; the log entry includes the full body
					// text.
					DebugLog.WriteLine(this._logChannelSE,"Folgendes EMail wurde gesendet:\r\nSubject: {0}\r\nFrom: {1}\r\nTo: {2}\r\nBody:\r\n{3}", message.Subject, message.From, message.To, message.Body);

					abres = true;
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// Runs whether or not sending succeeded. If the file cannot be deleted, for
				// instance because it is still open, it is registered with the cache for later
				// cleanup instead.
				if (!StringHelpers.IsNullOrEmptyTrimmed (techInfoFileName))
				{
					try
					{
						if (File.Exists (techInfoFileName))
						{
							File.Delete (techInfoFileName);
						}
					}
					catch (Exception ex)
					{
						DebugLogE.WriteLine (this._logChannelSE, "Fehler beim Löschen von Temp-File {0}:\r\n{1}", techInfoFileName, ex.Message);
						DebugLogE.WriteLine (this._logChannelSE, "File {0} wird für späteres Löschen vorgemerkt.", techInfoFileName);
						CALNETECCache.Default.RegisterFileToCleanup(techInfoFileName);
					}
				}
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelSE,"Fehler beim Senden eines EMails:\r\n{0}", listener);
			}
			// Local errors are logged first and then copied into the caller's listener, so the
			// caller gets false along with the details.
			listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			return abres;
		}


		// *** Automatische Update-Downloads ***
		public void StartUpdateAutoDownload()
		{
			// Each check returns early when it fails, in this order: the download flag, the
			// three-hour pause after a successful check, the five-minute pause after any check,
			// and then the daily window.
			if (_downloading)
			{
				return;
			}

			UpdateAutoDownloadSettings settings = GetUpdateAutoDownloadSettings();

			if (!settings.DoAutoDownload)
			{
				DebugLog.WriteLine(this._logChannelAU,"Kein automatischer Download von Updates erwünscht !!!");
				return;
			}

			// Example: a successful check at 10:00 blocks further scheduled checks until 13:00. A
			// failed attempt at 10:00 only blocks until 10:05, because the callback updates
			// LastCheckForDownloads after every run but LastCheckOK only after a successful one.
			if (this.LastCheckOK.AddHours(INTERVAL_BEWEEN_CHECK_AFTER_OK_SPANHOURS) > DateTime.Now)
			{
				DebugLog.WriteLine(this._logChannelAU,"Zuletzt Updates am {0} erfolgreich geprüft -> Daher jetzt nicht mehr, prinzipiell erst wieder ab {1}", this.LastCheckOK, this.LastCheckOK.AddHours(INTERVAL_BEWEEN_CHECK_AFTER_OK_SPANHOURS));
				return;
			}

			if (this.LastCheckForDownloads.AddMinutes(INTERVAL_BETWEEN_CHECKS_AFTER_TRY_SPANMINUTES) > DateTime.Now)
			{
				DebugLog.WriteLine(this._logChannelAU,"Zuletzt Updates am {0} unabhängig vom Erfolg geprüft -> Daher jetzt nicht mehr, prinzipiell erst wieder ab {1}", this.LastCheckForDownloads, this.LastCheckForDownloads.AddMinutes(INTERVAL_BETWEEN_CHECKS_AFTER_TRY_SPANMINUTES));
				return;
			}

			// The window is anchored to today's date: AutoDownloadTime 02:00 with a 3-hour
			// duration accepts 02:00 to 05:00 inclusive. For a window starting at 23:00 and
			// lasting 2 hours, at 00:30 startTime is 23:00 of that same new day, so the time falls
			// outside the window.
			DateTime startTime = DateTime.Today.Add(settings.AutoDownloadTime);
			DateTime endTime = startTime.Add(settings.AutoDownloadWindowDuration);
			if ((DateTime.Now >= startTime) && (DateTime.Now <= endTime))
			{
				DebugLog.WriteLine(this._logChannelAU,"Bin jetzt im Zeitfenster von {0} bis {1} -> Daher wird jetzt auf Updates geprüft!!!", startTime, endTime);
			}
			else
			{
				DebugLog.WriteLine(this._logChannelAU,"Außerhalb des Zeitfensters von {0} bis {1} -> Daher wird jetzt NICHT auf Updates geprüft!!!", startTime, endTime);
				return;
			}

			// Runs the parameterless InternDownloadUpdateAndProcess on a thread-pool thread and
			// returns immediately; EndInternDownloadUpdateAndProcess collects the result and
			// stores the timestamps.
			_startUpdateDownloadDelegate.BeginInvoke(new AsyncCallback(EndInternDownloadUpdateAndProcess), null);
			return;
		}

		public UpdatePackageDownloadInfo[] DoCheckAndDownloadUpdatesNow(IProgressSink yProgressSink)
		{
			// Synchronous on-demand variant. It skips the download flag, interval and window
			// checks, but still depends on the lock and the free-space check, and it does not
			// update LastCheckForDownloads or LastCheckOK. Without a sink both progress arguments
			// stay null, and no progress is reported.
			ProgressHandlerDelegate tellit = null;
			Progress progress = null;

			if (null != yProgressSink)
			{
				MyProgressStateHandler msph = new MyProgressStateHandler(yProgressSink);
				progress = new Progress();
				tellit = new ProgressHandlerDelegate(msph.HandleProgress);
			}

			ExceptionListener yListener = new ExceptionListener("DoCheckAndDownloadUpdatesNow");
			return this.InternDownloadUpdateAndProcess(tellit, progress, yListener);
		}


		/// <summary>
		/// Lists the packages that would be downloaded, without downloading or applying anything.
		/// Returns null on any error, including a provider error for a single license assignment.
		/// </summary>
		public UpdatePackageDownloadInfo[] CheckForUpdatesNow()
		{
			UpdatePackageDownloadInfo[] abres = null;
			ExceptionListener listener = new ExceptionListener("CheckForUpdatesNow");
			try
			{
				UpdateAutoDownloadSettings settings = GetUpdateAutoDownloadSettings();
				CAClient.WebSiteCurrentVersionInfo wsCurrentVersion = GetCurrentVersionInfo(settings);

				AutoUpdateProvider aup = AutoUpdateProvider.GetNeededAUProvider(settings, wsCurrentVersion);

				abres = CheckForDownloads(aup, listener);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				abres = null;
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelAU,"Fehler beim direkt Erwünschten checken auf Updates:\r\n{0}", listener);
			}
			return abres;
		}

		#region *** Webseiten-Informationen ***
		public CAClient.WebSiteCurrentVersionInfo GetCurrentVersionInfo(UpdateAutoDownloadSettings ySettings)
		{
			// On any failure this freshly constructed, unfilled instance is returned, so callers
			// always receive an object.
			CAClient.WebSiteCurrentVersionInfo abres = new CALNETEC.CAClient.Remoting.WebSiteCurrentVersionInfo();
			ExceptionListener listener = new ExceptionListener("GetCurrentVersionInfo");

			MemoryStream ms = new MemoryStream();

			try
			{
				string url = this.EffectiveCurrentVersionURL;

				// These branches only decide what is logged; the actual proxy choice is passed to
				// WebHelper below.
				if (ySettings.OverrideProxySettings)
				{
					DebugLog.WriteLine("Verbinde zu URL '{0}' unter Verwendung des Proxys '{1}'....", url, ySettings.WebProxyServer);
				}
				else
				{
					IWebProxy iwp = WebRequest.DefaultWebProxy;
					string proxytext = "";
					if (iwp != null)
					{
						proxytext = (iwp.GetProxy(new Uri(url))).ToString();
					}
					if (proxytext != "")
					{
						DebugLog.WriteLine("Verbinde zu URL '{0}' unter Verwendung des Default-Proxys '{1}'....", url, proxytext);
					}
					else
					{
						DebugLog.WriteLine("Verbinde zu URL '{0}' unter Verwendung KEINES Proxys....", url);
					}
				}

				// The whole document is read into memory with a one-minute timeout, rewound and
				// parsed as UTF-8. XmlResolver is null, so external resources referenced by the
				// document are not fetched. The CurrentVersion element found by
				// XmlHelper.GetSubNode fills the result.
				if (WebHelper.DownloadUrlToStream(url, ySettings.OverrideProxySettings, ySettings.WebProxyServer, ms, TimeSpan.FromMinutes(1), null, null, listener))
				{
					StreamHelper.Rewind(ms);
					TextReader tr = new StreamReader(ms, Encoding.UTF8);

					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(tr);
					XmlNode currVerInfoNode = XmlHelper.GetSubNode("CurrentVersion", doc);
					abres.ReadFromXmlNode(currVerInfoNode);
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// Closed whether or not the download or parse succeeded.
				ms.Close();
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelAU,"Fehler beim Ermitteln der Informationen über die WebSite:\r\n{0}", listener);
			}

			return abres;
		}
		#endregion

		#region *** DNS-Abfragen ***
		public string[] GetMXServerByDNS(string yMailDomain)
		{
			// Used by SendNotificationEMail when no usable SMTP server is configured.
			return DNSHelper.GetMXServersByDNS(yMailDomain);
		}
		#endregion

		private bool InternDownloadUpdateAndProcess()
		{
			// Wrapper for the scheduled path. It writes an info event listing each handled package
			// as "name Vversion", or a warning with the listener's text. A non-null result counts
			// as success even when it is empty, so a run that finds nothing new returns true and
			// lets the callback set LastCheckOK. A null result returns false, including a null
			// caused by another run holding the lock.
			ExceptionListener yListener = new ExceptionListener("DownloadUpdateAndProcess");

			UpdatePackageDownloadInfo[] abres = InternDownloadUpdateAndProcess(null, null, yListener);

			if (abres != null)
			{
				string downloadMessage = "Folgende Update-Packages wurden erfolgreich downgeloadet und behandelt:\r\n";
				foreach (UpdatePackageDownloadInfo updateDownloadInfo in abres)
				{
					downloadMessage += string.Format("{0} V{1}\r\n", updateDownloadInfo.PackageName, updateDownloadInfo.Version);
				}
				CAEventLog.WriteCoreAdminInfo(downloadMessage, "AutoUpdate");
				return true;
			}
			else
			{
				string downloadMessage = "Fehler beim Downloaden und Behandeln von UpdatePackages:\r\n";
				if (yListener.HasCatchedExceptions)
				{
					downloadMessage += yListener.ToString();
				}
				else
				{
					downloadMessage += "Unbekannter Fehler.";
				}
				CAEventLog.WriteCoreAdminWarning(downloadMessage, "AutoUpdate");
				return false;
			}
		}

		private UpdatePackageDownloadInfo[] InternDownloadUpdateAndProcess(ProgressHandlerDelegate yProgressTellCallback, Progress yProgress, ExceptionListener yListener)
		{
			ExceptionListener listener = yListener.NewSubListener("InternDownloadUpdateAndProcess");

			UpdatePackageDownloadInfo[] abres = null;

			// TryEnter does not wait; if another run holds the lock, null is returned at once.
			// There is no catch, so on the scheduled path exceptions surface in EndInvoke inside
			// the callback, while the finally block still releases the lock.
			if (Monitor.TryEnter(this._lockObjectForDownloading))
			{
				try
				{
					UpdateAutoDownloadSettings settings = GetUpdateAutoDownloadSettings();
					CAClient.WebSiteCurrentVersionInfo wsCurrentVersion = GetCurrentVersionInfo(settings);

					// Only the first character of the CoreAdmin directory plus a colon is kept,
					// for the warning text; the free-space figure itself comes from that
					// directory's path root.
					string drive = _rtEnvironment.Directories.CoreAdminDirectory;
					drive = drive.Substring(0, 1) + ":";
					long driveSpace = GetFreeSpaceCALNETECDriveBytes();
					// The byte count is converted to MB before comparing. With LimitMB 500 and 300
					// MB free (314,572,800 bytes), the run stops, abres stays null, and a warning
					// mail is attempted instead of any download.
					if ((((double)driveSpace) / 1024.0 / 1024.0) < ((double)settings.LimitMB))
					{
						// Die Sache muß "per Hand" gemacht werden
						SendMessageBecauseOfTooLessSpaceForAutoUpdateDownload(drive, driveSpace);
					}
					else
					{
						if ((yProgress != null) && (yProgressTellCallback != null))
						{
							yProgress.Status = "Suche nach Updates ...";
							yProgress.MaxCount = 0;
							yProgress.Count = 0;
							yProgressTellCallback(this, yProgress);
						}

						AutoUpdateProvider aup = AutoUpdateProvider.GetNeededAUProvider(settings, wsCurrentVersion);

						// Downloads start only when at least one new package was found and the
						// listener holds no errors. ProcessAllUpdatePackages then handles every
						// package the manager reports as not yet processed, even when the download
						// step returned null, and a processing failure also turns the result into
						// null.
						abres = CheckForDownloads(aup, listener);
						if (((abres != null) && (abres.Length > 0)) && (!listener.HasCatchedExceptions))
						{
							abres = DownloadUpdatePackagesAndMoveToUpdatePackages(abres, ".udp", yProgressTellCallback, yProgress, aup, settings, listener);

							bool ok = ProcessAllUpdatePackages(yProgressTellCallback, yProgress);

							if (!ok)
							{
								abres = null;
							}

							if ((yProgress != null) && (yProgressTellCallback != null))
							{
								yProgress.Status = "Updates eingespielt.";
								yProgress.Count = yProgress.MaxCount;
								yProgressTellCallback(this, yProgress);
							}

							// Set only when both the download step and the processing step
							// succeeded.
							if (abres != null)
							{
								this.LastDownloadedFile = DateTime.Now;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this._lockObjectForDownloading);
				}
			}
			return abres;
		}
		private UpdatePackageDownloadInfo[] DownloadUpdatePackagesAndMoveToUpdatePackages(UpdatePackageDownloadInfo[] yDownloads, string yExtension, ProgressHandlerDelegate yProgressTellCallback, Progress yProgress, AutoUpdateProvider yAUProvider, UpdateAutoDownloadSettings ySettings, ExceptionListener yListener)
		{
			// Files are downloaded into UpdatePackageDirectoryDownloaded under fresh 32-hex-digit
			// GUID names plus the given extension. They are moved into UpdatePackageDirectory only
			// after every download has succeeded, so a partial set is not moved.
			ExceptionListener listener = yListener.NewSubListener("DownloadUpdatePackagesAndMoveToUpdatePackages");

			// Zuerst die eindeutigen URLs feststellen
			UpdatePackageDownloadInfo[] invidualPackages = VereinzelnDerUrls(yDownloads);

			ArrayList downloadInfoList = new ArrayList();

			if (yProgress != null)
			{
				yProgress.MaxCount = invidualPackages.Length;
				yProgress.Status = "Download der UpdatePackages ...";
				yProgress.Count = 0;
				yProgressTellCallback(this, yProgress);
			}
			bool downloadHadProblems = false;
			// The loop stops at the first failed download. The failed package is not added to
			// downloadInfoList, and the files downloaded before it are deleted further down.
			foreach (UpdatePackageDownloadInfo aPackage in invidualPackages)
			{
				if (yProgress != null)
				{
					yProgress.Status = string.Format("Download der UpdatePackages ... ({0}/{1})", yProgress.Count + 1, yProgress.MaxCount);
					yProgress.PushProgressAndSetMinMaxPercent(true);
				}

				string localFileName = Path.Combine(this._rtEnvironment.Directories.UpdatePackageDirectoryDownloaded, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture) + yExtension);
				if (this.DoDownloadUrlToFile(aPackage.Url, localFileName, yProgressTellCallback, yProgress, yAUProvider, ySettings, listener))
				{
					aPackage.LocalPath = localFileName;
					downloadInfoList.Add(aPackage);
				}
				else
				{
					aPackage.LocalPath = string.Empty;
					downloadHadProblems = true;
					break;
				}

				if ((yProgress != null) && (yProgressTellCallback != null))
				{
					yProgress.PopProgressAndIncrement();
					yProgressTellCallback(this, yProgress);
				}
			}

			if ((yProgress != null) && (yProgressTellCallback != null))
			{
				yProgress.Count = yProgress.MaxCount;
				yProgressTellCallback(this, yProgress);
			}

			// Wenn nun alles ok ist => verschieben
			if (downloadHadProblems == false)
			{
				if ((yProgress != null) && (yProgressTellCallback != null))
				{
					yProgress.Status = "Verschieben der Dateien ...";
					yProgressTellCallback(this, yProgress);
				}

				UpdatePackageDownloadInfo[] downInfoArray = downloadInfoList.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
				// MovePackagesToUpdatePackages also stops at its first failure, and that failure
				// counts as a download problem here.
				downloadHadProblems = (! this.MovePackagesToUpdatePackages(downInfoArray, listener));
			}

			UpdatePackageDownloadInfo[] abres = null;

			if (downloadHadProblems)
			{
				// im Fehlerfall alles wieder wegräumen
				DebugLog.WriteLine(this._logChannelAU,"Schiefgegangen, lösche daher wieder folgende Files: {0}", CommaSeparated.GetList(downloadInfoList, new string[] {"LocalPath"}));
				// Each LocalPath is current: files already moved point into
				// UpdatePackageDirectory, so after a failed move both moved and unmoved files are
				// removed. Delete errors are ignored, and abres stays null.
				foreach (UpdatePackageDownloadInfo downloadedInfo in downloadInfoList)
				{
					try
					{
						if ((downloadedInfo.LocalPath != string.Empty) &&
							(File.Exists(downloadedInfo.LocalPath)))
						{
							File.Delete(downloadedInfo.LocalPath);
						}
					}
					catch {}
				}
			}
			else
			{
				abres = downloadInfoList.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
			}


			if ((yProgress != null) && (yProgressTellCallback != null))
			{
				yProgress.Status = "Download abgeschlossen.";
				yProgressTellCallback(this, yProgress);
			}

			return abres;
		}

		private bool DoDownloadUrlToFile(string yUrl, string yFileName, ProgressHandlerDelegate yProgressTellCallback, Progress yProgress, AutoUpdateProvider yAUProvider, UpdateAutoDownloadSettings ySettings, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener listener = yListener.NewSubListener("DoDownloadUrlToFile" + yFileName);

			DebugLog.WriteLine(this._logChannelAU, "Lade nun File {0} nach {1} herunter ...", yUrl, yFileName);
			DateTime startTime = DateTime.Now;
			// Each file gets a two-minute timeout and reports progress through the same callback
			// and Progress object.
			result = WebHelper.DownloadUrlToFile(yUrl, ySettings.OverrideProxySettings, ySettings.WebProxyServer, yFileName, TimeSpan.FromMinutes(2), yProgressTellCallback, yProgress, listener);
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannelAU, "Fehler beim Download der Url {0} nach File {1}:\r\n{2}", yUrl, yFileName, listener);
			}
			if (result)
			{
				// On success, the provider gets a log entry keyed by the last URL segment
				// including its leading slash: a URL whose path ends in /p/a.udp gives "/a.udp",
				// and a URL ending in '/' is passed whole. The message carries the elapsed
				// TimeSpan in its default text form.
				string downloadUrl = yUrl;
				int lastIndex = downloadUrl.LastIndexOf("/");
				if ((lastIndex >= 0) && (lastIndex < (downloadUrl.Length - 1)))
				{
					downloadUrl = downloadUrl.Substring(lastIndex);
				}
				TimeSpan ts = DateTime.Now.Subtract (startTime);
				AddLogEintrag(downloadUrl, ySettings.CalnetecKundenNummer, "Der Download wurde nach " + ts.ToString () + " abgeschlossen.", yAUProvider, ySettings);
			}
			DebugLog.WriteLine(this._logChannelAU, "Download File {0} nach {1} abgeschlossen.", yUrl, yFileName);
			return result;
		}
		private bool MovePackagesToUpdatePackages(UpdatePackageDownloadInfo[] yDownloadedInfos, ExceptionListener yListener)
		{
			ExceptionListener listener = yListener.NewSubListener("MovePackagesToUpdatePackages");

			bool moveHadErrors = false;
			foreach (UpdatePackageDownloadInfo downinfo in yDownloadedInfos)
			{
				// The file keeps its GUID name in the target directory. LocalPath is updated right
				// after each move, so cleanup and callers see the new location.
				string fileName = Path.GetFileName(downinfo.LocalPath);
				string targetFileName = Path.Combine(_rtEnvironment.Directories.UpdatePackageDirectory, fileName);

				try
				{
					DebugLog.WriteLine(this._logChannelAU, "Verschiebe File {0} nach {1} ...", downinfo.LocalPath, targetFileName);
					File.Move(downinfo.LocalPath, targetFileName);
					DebugLog.WriteLine(this._logChannelAU, "File {0} nach {1} verschoben.", downinfo.LocalPath, targetFileName);
					downinfo.LocalPath = targetFileName;
				}
				catch (Exception ex)
				{
					moveHadErrors = true;
					DebugLog.WriteLine(this._logChannelAU, "Fehler beim Verschieben von File {0} nach {1}:\r\n{2}", downinfo.LocalPath, targetFileName, new ExceptionInfo(ex));
					listener.AddExceptionInfo(new ExceptionInfo(ex));
					break;
				}
			}

			return (! moveHadErrors);
		}

		private bool ProcessAllUpdatePackages(ProgressHandlerDelegate yProgressTellCallback, Progress yProgress)
		{
			bool abres = true;

			// The set processed is whatever the update package manager reports as not yet
			// processed, not just the packages this run downloaded.
			KnownUpdatePackageInfoCollection notProcessedPackages = _rtEnvironment.UpdatePackageManager.GetNotYetProcessedUpdatePackages();

			if ((yProgress != null) && (yProgressTellCallback != null))
			{
				yProgress.Status = "Spiele nun UpdatePackages ein ...";
				yProgress.Count = 0;
				yProgress.MaxCount = notProcessedPackages.Count;
				yProgressTellCallback(this, yProgress);
			}

			foreach (KnownUpdatePackageInfo package in notProcessedPackages)
			{
				DebugLog.WriteLine(this._logChannelAU, "Behandle nun Updatepackage {0} ...", package);
				// The && short-circuits: after the first failure, later packages are not passed to
				// ProcessUpdatePackage, although the loop still logs them and advances progress,
				// and the method returns false.
				abres = abres && _rtEnvironment.UpdatePackageManager.ProcessUpdatePackage(package, Guid.Empty);

				if ((yProgress != null) && (yProgressTellCallback != null))
				{
					yProgress.IncrementCount();
					yProgress.Status = string.Format("Spiele nun UpdatePackages ein ... ({0}/{1})", yProgress.Count, yProgress.MaxCount);
					yProgressTellCallback(this, yProgress);
				}

				DebugLog.WriteLine(this._logChannelAU, "Updatepackage {0} behandelt.", package);
			}

			if ((yProgress != null) && (yProgressTellCallback != null))
			{
				yProgress.Count = yProgress.MaxCount;
				yProgress.Status = string.Format("Spiele nun UpdatePackages ein ... ({0}/{1})", yProgress.Count, yProgress.MaxCount);
				yProgressTellCallback(this, yProgress);
			}

			return abres;
		}
		private void EndInternDownloadUpdateAndProcess(IAsyncResult yResult)
		{
			// Runs on the callback thread after the asynchronous run. EndInvoke rethrows any
			// exception from the run; it is logged and counts as a failure. LastCheckForDownloads
			// is written every time and LastCheckOK only on success, and these drive the
			// five-minute and three-hour pauses in StartUpdateAutoDownload.
			bool abres = false;
			try
			{
				abres = this._startUpdateDownloadDelegate.EndInvoke(yResult);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(this._logChannelAU, "Fehler beim Downloaden und Behandeln von UpdatePackages:\r\n{0}", new ExceptionInfo(ex));
			}
			this.LastCheckForDownloads = DateTime.Now;
			if (abres)
			{
				this.LastCheckOK = DateTime.Now;
			}
		}

		private UpdatePackageDownloadInfo[] CheckForDownloads(AutoUpdateProvider yAUProvider, ExceptionListener yListener)
		{
			// Collects offers for each Mandant license assignment. ThrowIfHasCatchedExceptions
			// after each provider call turns any provider error into an exception, so one failing
			// assignment discards the whole result and null is returned.
			UpdatePackageDownloadInfo[] result = null;

			ExceptionListener listener = yListener.NewSubListener("CheckForDownloads");
			try
			{
				ArrayList downloads = new ArrayList();

				LizenzAssignment[] assignments = this.GetAllTopLevelLizenzAssignments();
				foreach (LizenzAssignment assignment in assignments)
				{
					UpdatePackageDownloadInfo[] updates = yAUProvider.GetPossibleAutoUpdates(assignment, listener);
					listener.ThrowIfHasCatchedExceptions();
					if (updates != null)
					{
						downloads.AddRange(updates);
					}
				}
				DebugLog.WriteLine(this._logChannelAU, "Folgende Downloads sind verfügbar:\r\n{0}", CommaSeparated.GetList(downloads, new string[] {"PackageName", "Version", "Url"}));

				ArrayList filteredDownloads = new ArrayList();
				ProcessedKnownUpdatePackageInfoCollection processedPackages = _rtEnvironment.UpdatePackageManager.GetProcessedUpdatePackages();
				foreach (UpdatePackageDownloadInfo download in downloads)
				{
					Version packageProcessedVersion = new Version("0.0.0.0");
					foreach (ProcessedKnownUpdatePackageInfo knownPackage in processedPackages)
					{
						if ((knownPackage.PackageName.ToUpper() == download.PackageName.ToUpper()) &&
							(knownPackage.UpdatePackageVersion.CompareTo(packageProcessedVersion) > 0))
						{
							packageProcessedVersion = knownPackage.UpdatePackageVersion;
						}
					}
					if (download.Version.CompareTo(packageProcessedVersion) > 0)
					{
						// Zur Liste hinzufügen, da (noch garnicht behandelt ODER) neuer
						// vom Server
						filteredDownloads.Add(download);
					}
					else
					{
						// schon vorhanden, refilteren
						DebugLog.WriteLine(this._logChannelAU, "Die Version {0} des Packages {1} ist schon bekannt/zu alt (bekannt ist {2}).", download.Version, download.PackageName, packageProcessedVersion);
					}
				}

				downloads = filteredDownloads;
				result = downloads.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
				DebugLog.WriteLine(this._logChannelAU, "Folgende Updates stehen zum Download an:\r\n{0}", CommaSeparated.GetList(result, new string[] {"PackageName", "Version", "Url"}));
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				result = null;
			}

			return result;
		}

		private UpdatePackageDownloadInfo[] ParseAntworty(string yAntwort, string yUrlAbsoluteStart)
		{
			ArrayList abres = new ArrayList();
			UpdatePackageDownloadInfo[] result = null;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(yAntwort);

				foreach (XmlNode subnode in doc.ChildNodes)
				{
					if (subnode.LocalName == "Downloads")
					{
						foreach (XmlNode packagesNode in subnode.ChildNodes)
						{
							if (packagesNode.LocalName == "UpdatePackage")
							{
								UpdatePackageDownloadInfo ui = new UpdatePackageDownloadInfo();
								ui.PackageName = XmlHelper.GetAttributeValue("name", "", packagesNode);
								ui.Version = new Version(XmlHelper.GetAttributeValue("version", "0.0.0.0", packagesNode));
								ui.Url = XmlHelper.GetAttributeValue("url", "", packagesNode);
								if (ui.Url != string.Empty)
								{
									ui.Url = yUrlAbsoluteStart + "/" + ui.Url;
								}
								abres.Add(ui);
							}
						}
					}
				}

				result = abres.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(this._logChannelAU,"Fehler beim Parsen der Antwort:\r\n{0}", new ExceptionInfo(ex));
			}

			return result;
		}

		private UpdatePackageDownloadInfo[] VereinzelnDerUrls(UpdatePackageDownloadInfo[] yInfos)
		{
			// Keeps the first info for each URL compared case-insensitively and preserves input
			// order; the Hashtable only records which upper-cased URLs have been seen.
			Hashtable packs = new Hashtable();
			ArrayList infos = new ArrayList();

			foreach (UpdatePackageDownloadInfo info in yInfos)
			{
				string url = info.Url.ToUpper();
				if (!packs.ContainsKey(url))
				{
					packs[url] = info;
					infos.Add(info);
				}
			}

			return infos.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
		}

		private LizenzAssignment[] GetAllTopLevelLizenzAssignments()
		{
			// Walks every license holder and keeps only assignments whose item is of type Mandant;
			// these are what CheckForDownloads asks the provider about.
			ArrayList abres = new ArrayList();
			LizenzHolder[] lizenzholders = _rtEnvironment.Environment.LizenzManager.GetLizenzHolders();
			foreach (LizenzHolder holder in lizenzholders)
			{
				LizenzAssignment[] assignments = _rtEnvironment.Environment.LizenzManager.GetLizenzAssignments(holder.ID);
				foreach (LizenzAssignment assignment in assignments)
				{
					if (assignment.Item.LizenzTyp == LizenzTyp.Mandant)
					{
						abres.Add(assignment);
					}
				}
			}

			return abres.ToArray(typeof(LizenzAssignment)) as LizenzAssignment[];
		}

		private void AddLogEintrag(string yFilePath, string yKundenNummer, string yMessage, AutoUpdateProvider yAUProvider, UpdateAutoDownloadSettings ySettings)
		{
			// Forwards to the provider; DoDownloadUrlToFile uses it to report each finished
			// download.
			yAUProvider.AddLogEintrag(yFilePath, yKundenNummer, yMessage, ySettings);
		}

		/// <summary>
		/// Pause in hours after a successful scheduled check, and in minutes after any scheduled
		/// check. Both are measured from timestamps set in EndInternDownloadUpdateAndProcess.
		/// </summary>
		private const int INTERVAL_BEWEEN_CHECK_AFTER_OK_SPANHOURS = 3;
		private const int INTERVAL_BETWEEN_CHECKS_AFTER_TRY_SPANMINUTES = 5;

		/// <summary>
		/// Adapts the ProgressHandlerDelegate signature to an IProgressSink, forwarding each
		/// progress object and ignoring the sender.
		/// </summary>
		public class MyProgressStateHandler
		{
			private IProgressSink _progressSink;
			public MyProgressStateHandler(IProgressSink ySink)
			{
				this._progressSink = ySink;
			}
			public void HandleProgress(object sender, IProgress yProgress)
			{
				this._progressSink.SetProgress(yProgress);
			}
		}

		// *** Mail-Footer ***
		public string FormatSubject (string yFormatString, ExceptionListener yListener)
		{
			// Fills {0} with the local host name followed by its addresses in brackets, and {1}
			// with license text. If the address lookup fails, {0} is the bare host name and the
			// error goes to the sub-listener. Any other failure, such as a format string that
			// refers to {2}, leaves the result empty.
			string abres = "";
			ExceptionListener listener = yListener.NewSubListener ("FormatSubject");
			try
			{
				string lizenztext = _rtEnvironment.Environment.LizenzManager.GetLizenzText (1);
				string hostName = System.Net.Dns.GetHostName ();

				try
				{
					IPHostEntry ipentry = System.Net.Dns.GetHostEntry (hostName);
					hostName = hostName + "[" + CommaSeparated.GetList (ipentry.AddressList) + "]";
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine (this._logChannelAU, "Fehler beim Ermitteln der eigenen IP-Adresse:\r\n" + new ExceptionInfo (ex));
					listener.AddExceptionInfo (new ExceptionInfo (ex));
				}

				abres = string.Format (yFormatString, hostName, lizenztext);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo (new ExceptionInfo (ex));
			}
			return abres;
		}

		private long GetFreeSpaceCALNETECDriveBytes()
		{
			// Returned when the disk query throws. The caller divides it by 1024 twice, giving
			// about 0.0002 MB, so any LimitMB of 1 or more then takes the low-space warning path.
			long result = 214;
			try
			{
				result = DiskHelper.GetDiskFreeSpace (Path.GetPathRoot (_rtEnvironment.Directories.CoreAdminDirectory));
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine (this._logChannelAU, "Fehler beim Ermitteln des freien Speicherplatzes auf dem CA-Laufwerk:\r\n" + new ExceptionInfo (ex));
			}
			return result;
		}

		private void SendMessageBecauseOfTooLessSpaceForAutoUpdateDownload(string yLaufwerk, long yFreeSpace)
		{
			ExceptionListener listener = new ExceptionListener("SendMessageBecauseOfTooLessSpace");
			try
			{
				// Sends at most one warning per 24 hours; a warning stored less than a day ago
				// returns early. The timestamp is updated after the send call whatever it
				// returned, so a failed or disabled mail still suppresses the following day's
				// attempts.
				DateTime dontSendBeforeTime = DateTime.Now.AddDays(-1);
				if (this.LastTimeWarningForFreeSpace > dontSendBeforeTime)
				{
					return;
				}

				string lizText = this._rtEnvironment.Environment.LizenzManager.GetLizenzText(3);
				string subject = this.FormatSubject("Speicherplatzwarnung auf {0} bei {1}", listener);
				string gb = (1.0 * yFreeSpace / 1024 / 1024 / 1024).ToString("0.000");
				string mb = (1.0 * yFreeSpace / 1024 / 1024).ToString("0,00");
				string body = lizText + "\r\n" + new string('*', 50) + string.Format("Der Speicherplatz auf Laufwerk {0} beträgt nur {1} MB (entspricht {2} GB !!!)\r\n", yLaufwerk, mb, gb) + new string('*', 50);
				// The warning is sent with high priority, with the technical-infos attachment, and
				// shows the free space in both MB and GB.
				this.SendNotificationEMail("AU", "LESS_SPACE", body, subject, MailPriority.High, true);
				this.LastTimeWarningForFreeSpace = DateTime.Now;
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine("Fehler bei SendMessageBecauseOfTooLessSpace:\r\n{0}", listener);
			}
		}
	}
}
