namespace CALNETEC.Common.SQL
{
	using System;
	using System.Data.SqlClient;
	using System.Threading;

	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.Common.SQL.Schema;

	/// <summary>
	/// Beschreibung einer Verbindung zu einem SQL Server (Server, Instanz, Datenbank, Anmeldung),
	/// aus der der ConnectionString gebildet wird.
	/// </summary>
	[Serializable]
	public class SqlServerConnectionData : ICloneable
	{
		private static int _maxPoolSize = 100;

		private string _serverName = "";
		private string _instanceName = "";
		private string _database = "";
		private string _userName = "";
		private string _password = "";
		private bool _integratedSecurity = false;
		private bool _pooling = true;
		private int _connectionTimeOut = 15;
		private int _packetSize = 8192;
		private string _applicationName = "";
		private string _currentWorkstation = "";
		private SqlConnectionNetworkType _networkType = SqlConnectionNetworkType.Auto;
		private SQLCErrorLevel _errorLevel = SQLCErrorLevel.NoError;
		private bool _connectionWasChecked = false;
		private Version _sqlServerVersionHint = null;

		[NonSerialized]
		private SqlServerConnectionDataChangedDelegate _dataChanged;

		/// <summary>
		/// Wird ausgelöst, wenn sich Verbindungsdaten geändert haben.
		/// </summary>
		public event SqlServerConnectionDataChangedDelegate DataChanged
		{
			add { _dataChanged += value; }
			remove { _dataChanged -= value; }
		}

		#region Konstruktoren
		/// <summary>
		/// Leere Verbindungsdaten
		/// </summary>
		public SqlServerConnectionData()
		{
		}

		/// <summary>
		/// Verbindungsdaten mit SQL-Anmeldung ohne Datenbank
		/// </summary>
		public SqlServerConnectionData(string yServerName, string yUserName, string yPassword)
			: this(yServerName, yUserName, yPassword, "")
		{
		}

		/// <summary>
		/// Verbindungsdaten mit SQL-Anmeldung
		/// </summary>
		public SqlServerConnectionData(string yServerName, string yUserName, string yPassword, string yDatabase)
		{
			_serverName = yServerName;
			_userName = yUserName;
			_password = yPassword;
			_database = yDatabase;
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Maximale Anzahl Verbindungen eines Pools, gilt für alle Verbindungsdaten des Prozesses
		/// </summary>
		public static int MaxPoolSize
		{
			get { return _maxPoolSize; }
			set { _maxPoolSize = value; }
		}

		/// <summary>
		/// Name des SQL Servers (Rechner)
		/// </summary>
		public string ServerName
		{
			get { return _serverName; }
			set { SetValue(ref _serverName, value); }
		}

		/// <summary>
		/// Name der Instanz, leer für die Standardinstanz
		/// </summary>
		public string InstanceName
		{
			get { return _instanceName; }
			set { SetValue(ref _instanceName, value); }
		}

		/// <summary>
		/// Name der Datenbank
		/// </summary>
		public string Database
		{
			get { return _database; }
			set { SetValue(ref _database, value); }
		}

		/// <summary>
		/// SQL-Benutzer
		/// </summary>
		public string UserName
		{
			get { return _userName; }
			set { SetValue(ref _userName, value); }
		}

		/// <summary>
		/// Passwort des SQL-Benutzers
		/// </summary>
		public string Password
		{
			get { return _password; }
			set { SetValue(ref _password, value); }
		}

		/// <summary>
		/// Windows-Anmeldung statt SQL-Benutzer
		/// </summary>
		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set
			{
				if (_integratedSecurity != value)
				{
					_integratedSecurity = value;
					OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Connection-Pooling verwenden
		/// </summary>
		public bool Pooling
		{
			get { return _pooling; }
			set
			{
				if (_pooling != value)
				{
					_pooling = value;
					OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Timeout für den Verbindungsaufbau in Sekunden
		/// </summary>
		public int ConnectionTimeOut
		{
			get { return _connectionTimeOut; }
			set
			{
				if (_connectionTimeOut != value)
				{
					_connectionTimeOut = value;
					OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Größe der Netzwerkpakete in Byte
		/// </summary>
		public int PacketSize
		{
			get { return _packetSize; }
			set
			{
				if (_packetSize != value)
				{
					_packetSize = value;
					OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Anwendungsname, der dem Server gemeldet wird; leer für den Standard
		/// </summary>
		public string ApplicationName
		{
			get { return _applicationName; }
			set { SetValue(ref _applicationName, value); }
		}

		/// <summary>
		/// Arbeitsstation, die dem Server gemeldet wird; leer für den Standard
		/// </summary>
		public string CurrentWorkstation
		{
			get { return _currentWorkstation; }
			set { SetValue(ref _currentWorkstation, value); }
		}

		/// <summary>
		/// Netzwerkbibliothek
		/// </summary>
		public SqlConnectionNetworkType NetworkType
		{
			get { return _networkType; }
			set
			{
				if (_networkType != value)
				{
					_networkType = value;
					OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Fehlerart der letzten Verbindungsprüfung
		/// </summary>
		public SQLCErrorLevel ErrorLevel
		{
			get { return _errorLevel; }
		}

		/// <summary>
		/// Die Verbindung wurde seit der letzten Änderung erfolgreich geprüft
		/// </summary>
		public bool ConnectionWasChecked
		{
			get { return _connectionWasChecked; }
		}

		/// <summary>
		/// Version des SQL Servers. Ohne Hinweis (<see cref="SetSQLServerVersionHint"/>) wird sie
		/// beim Server erfragt und dann gemerkt.
		/// </summary>
		public Version SQLServerVersion
		{
			get
			{
				if (_sqlServerVersionHint == null)
				{
					using (SqlConnection connection = new SqlConnection(ConnectionString))
					{
						connection.Open();
						_sqlServerVersionHint = new Version(connection.ServerVersion);
						connection.Close();
					}
				}
				return _sqlServerVersionHint;
			}
		}

		/// <summary>
		/// Setzt die bekannte Version des SQL Servers, so dass sie nicht erfragt werden muss.
		/// </summary>
		public void SetSQLServerVersionHint(Version yVersion)
		{
			_sqlServerVersionHint = yVersion;
		}

		/// <summary>
		/// Der Server, wie ihn SqlClient erwartet: [Protokoll:]Server bzw. [Protokoll:]Server\Instanz
		/// </summary>
		private string DataSource
		{
			get
			{
				string dataSource = _serverName;
				if (!StringHelpers.IsNullOrEmpty(_instanceName))
					dataSource = _serverName + "\\" + _instanceName;
				return GetProtocolPrefix(_networkType) + dataSource;
			}
		}

		/// <summary>
		/// ConnectionString für SqlConnection
		/// </summary>
		public string ConnectionString
		{
			get { return BuildConnectionString(_password); }
		}

		/// <summary>
		/// ConnectionString zur Anzeige, das Passwort ist darin ersetzt
		/// </summary>
		public string ConnectionStringForDisplay
		{
			get
			{
				if (_integratedSecurity || StringHelpers.IsNullOrEmpty(_password))
					return BuildConnectionString(_password);
				return BuildConnectionString("*****");
			}
		}
		#endregion

		#region Methoden
		private string BuildConnectionString(string yPassword)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = DataSource;
			if (!StringHelpers.IsNullOrEmpty(_database))
				builder.InitialCatalog = _database;
			if (_integratedSecurity)
			{
				builder.IntegratedSecurity = true;
			}
			else
			{
				builder.UserID = _userName;
				builder.Password = yPassword;
			}
			builder.Pooling = _pooling;
			if (_pooling)
				builder.MaxPoolSize = _maxPoolSize;
			builder.ConnectTimeout = _connectionTimeOut;
			builder.PacketSize = _packetSize;
			if (!StringHelpers.IsNullOrEmpty(_applicationName))
				builder.ApplicationName = _applicationName;
			if (!StringHelpers.IsNullOrEmpty(_currentWorkstation))
				builder.WorkstationID = _currentWorkstation;
			return builder.ConnectionString;
		}

		/// <summary>
		/// Die Netzwerkbibliothek wird als Protokoll vor den Server gesetzt (tcp:, np:, lpc:, via:);
		/// für die übrigen Arten wählt SqlClient selbst.
		/// </summary>
		private static string GetProtocolPrefix(SqlConnectionNetworkType yNetworkType)
		{
			switch (yNetworkType)
			{
				case SqlConnectionNetworkType.TCPIP:
					return "tcp:";
				case SqlConnectionNetworkType.NamedPipes:
					return "np:";
				case SqlConnectionNetworkType.SharedMemory:
					return "lpc:";
				case SqlConnectionNetworkType.VIA:
					return "via:";
				default:
					return "";
			}
		}

		private void SetValue(ref string yField, string yValue)
		{
			if (yValue == null)
				yValue = "";
			if (yField != yValue)
			{
				yField = yValue;
				OnDataChanged();
			}
		}

		/// <summary>
		/// Nach jeder Änderung gilt die Verbindung als nicht geprüft.
		/// </summary>
		protected virtual void OnDataChanged()
		{
			_connectionWasChecked = false;
			SqlServerConnectionDataChangedDelegate handler = _dataChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Übernimmt alle Verbindungsdaten von yOther.
		/// </summary>
		public void Import(SqlServerConnectionData yOther)
		{
			ServerName = yOther.ServerName;
			InstanceName = yOther.InstanceName;
			Database = yOther.Database;
			UserName = yOther.UserName;
			Password = yOther.Password;
			IntegratedSecurity = yOther.IntegratedSecurity;
			Pooling = yOther.Pooling;
			ConnectionTimeOut = yOther.ConnectionTimeOut;
			PacketSize = yOther.PacketSize;
			ApplicationName = yOther.ApplicationName;
			CurrentWorkstation = yOther.CurrentWorkstation;
			NetworkType = yOther.NetworkType;
		}

		/// <summary>
		/// Kopie der Verbindungsdaten, ohne die registrierten EventHandler
		/// </summary>
		public object Clone()
		{
			SqlServerConnectionData clone = (SqlServerConnectionData)MemberwiseClone();
			clone._dataChanged = null;
			return clone;
		}

		/// <summary>
		/// Prüft, ob eine Verbindung hergestellt werden kann.
		/// </summary>
		public bool CheckConnection(ExceptionListener yListener)
		{
			return CheckConnectionEx(yListener).Success;
		}

		/// <summary>
		/// Prüft, ob eine Verbindung hergestellt werden kann, und liefert die Serverversion bzw.
		/// den Fehler. Setzt <see cref="ErrorLevel"/> und <see cref="ConnectionWasChecked"/>.
		/// </summary>
		public CheckConnectionResult CheckConnectionEx(ExceptionListener yListener)
		{
			CheckConnectionResult result = new CheckConnectionResult();
			ExceptionListener listener = yListener.NewSubListener("CheckConnection");
			try
			{
				using (SqlConnection connection = new SqlConnection(ConnectionString))
				{
					connection.Open();
					result.VersionInformation = connection.ServerVersion;
					connection.Close();
				}
				result.Success = true;
				_errorLevel = SQLCErrorLevel.NoError;
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				result.Success = false;
				result.ErrorInfo = ex.Message;
				// 4060: Die angeforderte Datenbank kann nicht geöffnet werden, der Server selbst ist erreichbar.
				SqlException sqlEx = ex as SqlException;
				if (sqlEx != null && sqlEx.Number == 4060)
					_errorLevel = SQLCErrorLevel.DataBaseError;
				else
					_errorLevel = SQLCErrorLevel.ServerError;
			}
			_connectionWasChecked = result.Success;
			return result;
		}

		/// <summary>
		/// Wartet, bis die Datenbank online ist.
		/// </summary>
		/// <param name="yConnectionData">die zu prüfende Datenbank</param>
		/// <param name="yRetryMilliSeconds">Wartezeit zwischen zwei Versuchen</param>
		/// <param name="yMaxWaitSeconds">maximale Wartezeit insgesamt</param>
		/// <param name="yState">der zuletzt gelesene Zustand der Datenbank</param>
		/// <param name="yListener">nimmt die Fehler auf</param>
		/// <returns>true, wenn die Datenbank online ist</returns>
		public static bool WaitForDBAvailable(SqlServerConnectionData yConnectionData, int yRetryMilliSeconds, int yMaxWaitSeconds, out SQLDatabaseState yState, ExceptionListener yListener)
		{
			DateTime end = DateTime.Now.AddSeconds(yMaxWaitSeconds);
			while (true)
			{
				ExceptionListener listener = yListener.NewSubListener("WaitForDBAvailable");
				yState = SQLDatabaseInfo.GetDatabaseState(yConnectionData, listener);
				if (yState == SQLDatabaseState.Online)
					return true;
				if (DateTime.Now.AddMilliseconds(yRetryMilliSeconds) > end)
					return false;
				Thread.Sleep(yRetryMilliSeconds);
			}
		}

		/// <summary>
		/// Liest die Verbindungsdaten aus dem Konfigurationsdokument.
		/// </summary>
		public void ReadFromXml(XmlInfoDocument yDocument, XmlPath yRootPath)
		{
			ServerName = yDocument.GetInfo(new XmlPath(yRootPath, "ServerName"), "");
			InstanceName = yDocument.GetInfo(new XmlPath(yRootPath, "InstanceName"), "");
			Database = yDocument.GetInfo(new XmlPath(yRootPath, "DatabaseName"), "");
			UserName = yDocument.GetInfo(new XmlPath(yRootPath, "UserName"), "");
			Password = yDocument.GetInfo(new XmlPath(yRootPath, "PassWord"), "");
			IntegratedSecurity = yDocument.GetInfo(new XmlPath(yRootPath, "IntegratedSecurity"), false);
		}

		/// <summary>
		/// Schreibt die Verbindungsdaten in das Konfigurationsdokument.
		/// </summary>
		public void SaveToXml(XmlInfoDocument yDocument, XmlPath yRootPath)
		{
			yDocument.SetInfo(new XmlPath(yRootPath, "ServerName"), _serverName);
			yDocument.SetInfo(new XmlPath(yRootPath, "InstanceName"), _instanceName);
			yDocument.SetInfo(new XmlPath(yRootPath, "DatabaseName"), _database);
			yDocument.SetInfo(new XmlPath(yRootPath, "UserName"), _userName);
			yDocument.SetInfo(new XmlPath(yRootPath, "PassWord"), _password);
			yDocument.SetInfo(new XmlPath(yRootPath, "IntegratedSecurity"), _integratedSecurity);
		}

		/// <summary>
		/// Der ConnectionString ohne Passwort
		/// </summary>
		public override string ToString()
		{
			return ConnectionStringForDisplay;
		}
		#endregion
	}
}
