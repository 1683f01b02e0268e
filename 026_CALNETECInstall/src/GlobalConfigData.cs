/*
 * Reads and writes the installer's CoreAdmin service settings and SQL connection settings in an
 * XML configuration file. GlobalConfigData holds the file name and fills one
 * GlobalConfigCAServiceData and one GlobalConfigSqlConnectionData from the "InfoWert" attributes
 * under InfoDocument/Konfiguration/CoreAdminConfig. Load must run before Save, because Save copies
 * the values of both objects back into the existing file. Each operation reports success as its
 * return value, and WasError combines the outcomes of the latest Load and Save.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.ServiceProcess;

namespace CALNETEC.Install
{
	/// <summary>
	/// Konfigurationsdaten für den CoreAdmin-Service
	/// </summary>
	[Serializable]
	public class GlobalConfigCAServiceData
	{
		private string _eventLogName = string.Empty;
		private string _eventLogSource = string.Empty;
		private string _windowsServiceName = string.Empty;
		private string _serviceUserName = string.Empty;
		private string _servicePassword = string.Empty;
		/// <summary>
		/// Defaults to User. Load also falls back to User when the stored text matches no known
		/// account name.
		/// </summary>
		private ServiceAccount _serviceAccountType = ServiceAccount.User;
		/// <summary>
		/// This is not a constructor parameter, so it stays empty until it is assigned separately,
		/// as Load does after construction.
		/// </summary>
		private string _dependendServiceNames = string.Empty;

		/// <summary>
		/// interner Konstruktor
		/// </summary>
		/// <param name="yEventLogName"></param>
		/// <param name="yEventLogSource"></param>
		/// <param name="yWindowsServiceName"></param>
		/// <param name="yServiceUserName"></param>
		/// <param name="yServicePassword"></param>
		/// <param name="yServiceAccountType"></param>
		internal GlobalConfigCAServiceData(string yEventLogName, string yEventLogSource, string yWindowsServiceName, string yServiceUserName, string yServicePassword, ServiceAccount yServiceAccountType)
		{
			// Values are stored exactly as passed, with no checks, so null or empty strings are
			// kept as they are.
			this._eventLogName				= yEventLogName;
			this._eventLogSource			= yEventLogSource;
			this._windowsServiceName		= yWindowsServiceName;
			this._serviceUserName			= yServiceUserName;
			this._servicePassword			= yServicePassword;
			this._serviceAccountType		= yServiceAccountType;
		}

		#region public properties
		/// <summary>
		/// Name des zu verwendenden Eventlog (z.B.: Eigenes Log, Application, System)
		/// </summary>
		public string EventLogName
		{
			get { return this._eventLogName; }
			set { this._eventLogName = value; }
		}

		/// <summary>
		/// Eventlog-Source
		/// </summary>
		public string EventLogSource
		{
			get { return this._eventLogSource; }
			set { this._eventLogSource = value; }
		}

		/// <summary>
		/// Name des Windows-Service, muss eindeutig im System sein,
		/// sollte ein Dienst-Name sein (z.B.: CoreAdminService)
		/// </summary>
		public string WindowsServiceName
		{
			get { return this._windowsServiceName; }
			set { this._windowsServiceName = value; }
		}

		/// <summary>
		/// Name des vom CoreAdmin-Service abhängigen anderen Windows-Services
		/// </summary>
		public string DependendServiceNames
		{
			get { return this._dependendServiceNames; }
			set { this._dependendServiceNames = value; }
		}

		/// <summary>
		/// Name des Benutzers der den Dienst ausführen soll
		/// </summary>
		public string ServiceUserName
		{
			get { return this._serviceUserName; }
			set { this._serviceUserName = value; }
		}

		/// <summary>
		/// Passwort des Benutzers der den Dienst ausführen soll
		/// </summary>
		public string ServicePassword
		{
			get { return this._servicePassword; }
			set { this._servicePassword = value; }
		}

		/// <summary>
		/// CoreAdminService-Logon-Type
		/// </summary>
		public ServiceAccount ServiceAccountType
		{
			get { return this._serviceAccountType; }
			set { this._serviceAccountType = value; }
		}
		#endregion

		/// <summary>
		/// Builds a multi-line dump with tab-aligned labels. The header underline has 17 dashes,
		/// matching the 17 characters of "CoreAdminService:".
		/// </summary>
		public override string ToString()
		{
			string strRetVal = string.Empty;
			strRetVal += string.Format("CoreAdminService:\r\n{0}\r\n", new string('-', 17));
			strRetVal += string.Format("EventLogName:\t\t{0}\r\n", this._eventLogName);
			strRetVal += string.Format("EventLogSource:\t\t{0}\r\n", this._eventLogSource);
			strRetVal += string.Format("WindowsServiceName:\t{0}\r\n", this._windowsServiceName);
			strRetVal += string.Format("DependendServices:\t{0}\r\n", this._dependendServiceNames);
			strRetVal += string.Format("ServiceAccountType:\t{0}\r\n", this._serviceAccountType.ToString());
			strRetVal += string.Format("ServiceUserName:\t{0}\r\n", this._serviceUserName);
			// There is no trailing line break here, because GlobalConfigData.ToString appends the
			// blank lines between sections.
			strRetVal += string.Format("ServicePassword:\t{0}", this._servicePassword);
			return strRetVal;
		}
	}

	/// <summary>
	/// Konfigurationsdaten für die SQL-Connection
	/// </summary>
	[Serializable]
	public class GlobalConfigSqlConnectionData
	{
		private string _serverName			= string.Empty;
		private string _userName			= string.Empty;
		private string _password			= string.Empty;
		private string _databaseName		= string.Empty;
		private bool _integratedSecurity	= false;

		/// <summary>
		/// interner Konstruktor
		/// </summary>
		/// <param name="yServerName"></param>
		/// <param name="yUserName"></param>
		/// <param name="yPassword"></param>
		/// <param name="yDatabaseName"></param>
		/// <param name="yIntegratedSecurity"></param>
		internal GlobalConfigSqlConnectionData(string yServerName, string yUserName, string yPassword, string yDatabaseName, bool yIntegratedSecurity)
		{
			this._serverName			= yServerName;
			this._userName				= yUserName;
			this._password				= yPassword;
			this._databaseName			= yDatabaseName;
			this._integratedSecurity	= yIntegratedSecurity;
		}

		#region public properties
		/// <summary>
		/// Name des zu verwendenden SQL-Server
		/// </summary>
		public string ServerName
		{
			get { return this._serverName; }
			set { this._serverName = value; }
		}

		/// <summary>
		/// Name des SQL-Benutzers
		/// </summary>
		public string UserName
		{
			get { return this._userName; }
			set { this._userName = value; }
		}

		/// <summary>
		/// Passwort für den SQL-Benutzer
		/// </summary>
		public string Password
		{
			get {	return this._password; }
			set { this._password = value; }
		}

		/// <summary>
		/// Name der Datenbank auf dem SQL-Server
		/// </summary>
		public string DatabaseName
		{
			get { return this._databaseName; }
			set { this._databaseName = value; }
		}

		/// <summary>
		/// Flag, ob Integrated-Security verwendet werden soll
		/// </summary>
		public bool IntegratedSecurity
		{
			get { return this._integratedSecurity; }
			set { this._integratedSecurity = value; }
		}
		#endregion

		/// <summary>
		/// Same layout as the service dump. The 14 dashes match the length of "SqlConnection:", and
		/// this dump ends with a line break.
		/// </summary>
		public override string ToString()
		{
			string strRetVal = string.Empty;
			strRetVal += string.Format("SqlConnection:\r\n{0}\r\n", new string('-', 14));
			strRetVal += string.Format("ServerName:\t\t{0}\r\n", this._serverName);
			strRetVal += string.Format("UserName:\t\t{0}\r\n", this._userName);
			strRetVal += string.Format("Password:\t\t{0}\r\n", this._password);
			strRetVal += string.Format("DatabaseName:\t\t{0}\r\n", this._databaseName);
			strRetVal += string.Format("IntegratedSecurity:\t{0}\r\n", this._integratedSecurity);
			return strRetVal;
		}
	}

	/// <summary>
	/// Klasse für das Laden und Speichern der Konfigurationsdateien
	/// </summary>
	[Serializable]
	public class GlobalConfigData
	{
		/// <summary>
		/// The same path is used by both Load and Save, so Save writes back to the file that was
		/// loaded.
		/// </summary>
		private string _fileName						= string.Empty;
		private bool _loadError							= false;
		private bool _saveError							= false;

		// Konfigurationsdaten
		private GlobalConfigCAServiceData _globalConfigCAServiceData		= null;
		private GlobalConfigSqlConnectionData _globalConfigSqlConnectionData	= null;

		/// <summary>
		/// öffentlicher Konstruktor
		/// </summary>
		/// <param name="yGlobalConfigFileName"></param>
		public GlobalConfigData(string yGlobalConfigFileName)
		{
			this._fileName = yGlobalConfigFileName;
		}

		/// <summary>
		/// Zugriff auf CoreAdminService-Config
		/// </summary>
		public GlobalConfigCAServiceData CoreAdminServiceConfig
		{
			get { return this._globalConfigCAServiceData; }
		}

		/// <summary>
		/// Zugriff auf SQL-Connection-Config
		/// </summary>
		public GlobalConfigSqlConnectionData SqlConnectionConfig
		{
			get { return this._globalConfigSqlConnectionData; }
		}

		/// <summary>
		/// true, wenn beim Laden oder Speichern Fehler aufgetreten sind
		/// </summary>
		public bool WasError
		{
			get
			{
				// The two flags are set independently by the most recent Load and Save. A
				// successful Save therefore does not clear an earlier load error.
				return _loadError || _saveError;
			}
		}

		/// <summary>
		/// Daten laden
		/// </summary>
		/// <returns></returns>
		public bool Load()
		{
			// Returns true only if the file exists and both sections are read without any
			// exception.
			bool bLoad = true;
			// When the file is missing, false is returned and any previously loaded section
			// objects are kept unchanged.
			if (File.Exists(this._fileName))
			{
				try
				{
					FileStream fs		= File.OpenRead(this._fileName); 
					// The file is decoded from its byte order mark or the encoding declared in
					// the XML, so non-ASCII values do not depend on the machine's locale.
					XmlDocument doc		= new XmlDocument();
					doc.Load(fs);
					fs.Close();

					// Daten des Exportparameter-Knotens lesen
					XmlNode nodeExportDaten		= doc.SelectSingleNode("InfoDocument/Konfiguration/CoreAdminConfig/CoreAdminService");
					if (nodeExportDaten != null)
					{
						// If any expected child element or its "InfoWert" attribute is missing, a
						// NullReferenceException is thrown here. It is caught below and turned
						// into a false result.
						string strServiceAccountType		= nodeExportDaten.SelectSingleNode("ServiceAccountType").Attributes["InfoWert"].InnerText;
						ServiceAccount svcActType			= ServiceAccount.User;
						// The match is case-sensitive. For example, "NetworkService" maps to
						// NetworkService, while "networkservice" falls through and keeps User.
						switch (strServiceAccountType)
						{
							case "User":
								svcActType = ServiceAccount.User;
								break;
							case "LocalSystem":
								svcActType = ServiceAccount.LocalSystem;
								break;
							case "LocalService":
								svcActType = ServiceAccount.LocalService;
								break;
							case "NetworkService":
								svcActType = ServiceAccount.NetworkService;
								break;
						}
						this._globalConfigCAServiceData	= new GlobalConfigCAServiceData(
							nodeExportDaten.SelectSingleNode("EventLogName").Attributes["InfoWert"].InnerText,
							nodeExportDaten.SelectSingleNode("EventLogSource").Attributes["InfoWert"].InnerText,
							nodeExportDaten.SelectSingleNode("WindowsServiceName").Attributes["InfoWert"].InnerText,
							nodeExportDaten.SelectSingleNode("ServiceUserName").Attributes["InfoWert"].InnerText, 
							nodeExportDaten.SelectSingleNode("ServicePassword").Attributes["InfoWert"].InnerText,
							svcActType);
						// This is assigned after the object is already stored in the field. If the
						// DependentServiceNames element is missing, the section object exists but
						// Load still returns false.
						this._globalConfigCAServiceData.DependendServiceNames = nodeExportDaten.SelectSingleNode("DependentServiceNames").Attributes["InfoWert"].InnerText;
					}
					else
					{
						bLoad = false;
					}

					// Daten des Exportparameter-Knotens lesen
					XmlNode nodeSqlConnData	= doc.SelectSingleNode("InfoDocument/Konfiguration/CoreAdminConfig/SqlConnection");
					if (nodeSqlConnData != null)
					{
						this._globalConfigSqlConnectionData	= new GlobalConfigSqlConnectionData(
							nodeSqlConnData.SelectSingleNode("ServerName").Attributes["InfoWert"].InnerText,
							nodeSqlConnData.SelectSingleNode("UserName").Attributes["InfoWert"].InnerText, 
							nodeSqlConnData.SelectSingleNode("PassWord").Attributes["InfoWert"].InnerText,
							nodeSqlConnData.SelectSingleNode("DatabaseName").Attributes["InfoWert"].InnerText,
							bool.Parse(nodeSqlConnData.SelectSingleNode("IntegratedSecurity").Attributes["InfoWert"].InnerText));
					}
					else
					{
						bLoad = false;
					}
				}
				catch (Exception ex)
				{
					// Exceptions go only to the debug output. The caller sees nothing but the
					// false return value and WasError.
					System.Diagnostics.Debug.WriteLine(ex.ToString());
					bLoad = false;
				}
			}
			else
			{
				bLoad = false;
			}
			// Records the outcome for WasError.
			this._loadError = !bLoad;
			return bLoad;
		}

		/// <summary>
		/// Daten speichern
		/// </summary>
		/// <returns></returns>
		public bool Save()
		{
			// Updates an existing file in place and never creates a new one. A missing file gives
			// false.
			bool bSave = true;
			if (File.Exists(this._fileName))
			{
				try
				{
					// The file is re-read so that XML content this class does not manage is kept
					// when the document is written back.
					FileStream fs		= File.OpenRead(this._fileName); 
					XmlDocument doc		= new XmlDocument();
					doc.Load(fs);
					fs.Close();

					// Daten des Exportparameter-Knotens lesen
					XmlNode nodeExportDaten		= doc.SelectSingleNode("InfoDocument/Konfiguration/CoreAdminConfig/CoreAdminService");
					if (nodeExportDaten != null)
					{
						// Enum ToString yields names such as "LocalService", which are exactly the
						// strings Load's switch recognises, so the value round-trips.
						nodeExportDaten.SelectSingleNode("ServiceAccountType").Attributes["InfoWert"].InnerText		= _globalConfigCAServiceData.ServiceAccountType.ToString();
						nodeExportDaten.SelectSingleNode("EventLogName").Attributes["InfoWert"].InnerText			= _globalConfigCAServiceData.EventLogName;
						nodeExportDaten.SelectSingleNode("EventLogSource").Attributes["InfoWert"].InnerText			= _globalConfigCAServiceData.EventLogSource;
						nodeExportDaten.SelectSingleNode("WindowsServiceName").Attributes["InfoWert"].InnerText		= _globalConfigCAServiceData.WindowsServiceName;
						nodeExportDaten.SelectSingleNode("DependentServiceNames").Attributes["InfoWert"].InnerText	= _globalConfigCAServiceData.DependendServiceNames;
						// wenn LocalSystem, dann keine Benutzer/Passwort-Infos speichern.
						if (!(_globalConfigCAServiceData.ServiceAccountType == ServiceAccount.LocalSystem))
						{
							nodeExportDaten.SelectSingleNode("ServiceUserName").Attributes["InfoWert"].InnerText = _globalConfigCAServiceData.ServiceUserName;
							nodeExportDaten.SelectSingleNode("ServicePassword").Attributes["InfoWert"].InnerText = _globalConfigCAServiceData.ServicePassword;
						}
						else
						{
							nodeExportDaten.SelectSingleNode("ServiceUserName").Attributes["InfoWert"].InnerText = string.Empty;
							nodeExportDaten.SelectSingleNode("ServicePassword").Attributes["InfoWert"].InnerText = string.Empty;
						}
					}
					else
					{
						bSave = false;
					}

					// Daten des Exportparameter-Knotens lesen
					XmlNode nodeSqlConnData	= doc.SelectSingleNode("InfoDocument/Konfiguration/CoreAdminConfig/SqlConnection");
					if (nodeSqlConnData != null)
					{
						// If Load never created this section object, the dereference throws. The
						// exception is caught and Save returns false without writing anything.
						nodeSqlConnData.SelectSingleNode("ServerName").Attributes["InfoWert"].InnerText			= _globalConfigSqlConnectionData.ServerName;
						nodeSqlConnData.SelectSingleNode("UserName").Attributes["InfoWert"].InnerText			= _globalConfigSqlConnectionData.UserName;
						nodeSqlConnData.SelectSingleNode("PassWord").Attributes["InfoWert"].InnerText			= _globalConfigSqlConnectionData.Password;
						nodeSqlConnData.SelectSingleNode("DatabaseName").Attributes["InfoWert"].InnerText		= _globalConfigSqlConnectionData.DatabaseName;
						// Boolean ToString writes "True" or "False", which bool.Parse in Load
						// reads back.
						nodeSqlConnData.SelectSingleNode("IntegratedSecurity").Attributes["InfoWert"].InnerText	= _globalConfigSqlConnectionData.IntegratedSecurity.ToString();
					}
					else
					{
						bSave = false;
					}

					// Wenn kein Fehler war, Datei speichern
					if (bSave)
						doc.Save(this._fileName);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.ToString());
					bSave = false;
				}
			}
			else
			{
				bSave = false;
			}

			// Records the outcome for WasError.
			this._saveError = !bSave;
			return bSave;
		}

		public override string ToString()
		{
			string sRetVal	= string.Empty;
			// The 14 equals signs match the length of "Global.config:".
			sRetVal			+= string.Format("Global.config:\r\n{0}\r\n\r\n", new string('=', 14));
			// A section that was never loaded is shown with its header and a "no data loaded" line
			// instead of its values.
			if (this._globalConfigCAServiceData != null)
			{
				sRetVal		+= string.Format("{0}\r\n\r\n", this._globalConfigCAServiceData);
			}
			else
			{
				sRetVal		+= string.Format("CoreAdminService:\r\n{0}\r\n", new string('-', 17));
				sRetVal		+= "Keine Daten geladen!\r\n\r\n";
			}
			if (this._globalConfigSqlConnectionData != null)
			{
				sRetVal		+= this._globalConfigSqlConnectionData.ToString();
			}
			else
			{
				sRetVal		+= string.Format("SqlConnection:\r\n{0}\r\n", new string('-', 14));
				sRetVal		+= "Keine Daten geladen!";
			}

			return sRetVal;
		}
	}
}
