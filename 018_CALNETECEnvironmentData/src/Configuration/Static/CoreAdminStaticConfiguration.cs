using System;
using System.Xml;
using System.ServiceProcess;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;


namespace CALNETEC.Environment.Data.Configuration.Static
{
  /// <summary>
  /// Beschreibung der statischen Konfiguration des Omas.
  /// </summary>
  [Serializable()]
  public class CoreAdminStaticConfiguration
  {
    public CoreAdminStaticConfiguration()
    {
      // Must exist before ResetToDefault, because ReadFromXml writes into it.
      _sqlServerDaten = new SqlServerConnectionData();
      this.ResetToDefault();
    }

    /// <summary>
    /// Den Eigenschaften werden Standardwerte zugewiesen
    /// </summary>
    public void ResetToDefault()
    {
      // The defaults live in the fallback arguments of ReadFromXml. An empty document lets every
      // setting take its fallback.
      XmlInfoDocument infoDocument = new XmlInfoDocument();
      ReadFromXml(infoDocument, new XmlPath("", XmlPathType.Absolut));
    }

    /// <summary>
    /// Die Konfigurationsdaten für den Service werden aus einem XML-Dokument extrahiert.
    /// </summary>
    /// <param name="yDocument"></param>
    /// <param name="yRootPath"></param>
    public void ReadFromXml(XmlInfoDocument yDocument, XmlPath yRootPath)
    {
      // Im folgenden Pfad stehen die Konfigurationsdaten
      XmlPath omaPath = new XmlPath(yRootPath, "CoreAdminService");

      // The field initializers are overwritten here on every read, so change a default in this
      // method. Keep every key in step with WriteToXml.
      _eventLogName = yDocument.GetInfo(new XmlPath(omaPath, "EventLogName"), "CALNETEC");
      _eventLogSource = yDocument.GetInfo(new XmlPath(omaPath, "EventLogSource"), "CoreAdmin");

      _serviceName = yDocument.GetInfo(new XmlPath(omaPath, "WindowsServiceName"), "CoreAdminService");
      _serviceUserName = yDocument.GetInfo(new XmlPath(omaPath, "ServiceUserName"), "");
      _servicePassWord = yDocument.GetInfo(new XmlPath(omaPath, "ServicePassword"), "");
      _dependentServiceNames = yDocument.GetInfo(new XmlPath(omaPath, "DependentServiceNames"), ""); // Standardmäßig nicht abhängig von anderen Services

      _watchDogServiceName = yDocument.GetInfo(new XmlPath(omaPath, "WatchDogServiceName"), "WatchDog");
      _coreAdminHostSpec = yDocument.GetInfo(new XmlPath(omaPath, "CoreAdminHostSpecification"), "");

      _delayStartSeconds = yDocument.GetInfo(new XmlPath(omaPath, "DelayStartSeconds"), 0);
      _serverLogsEnabled = yDocument.GetInfo(new XmlPath(omaPath, "ServerLogsEnabled"), true);

      _encryptAndSignMessages = yDocument.GetInfo(new XmlPath(omaPath, "EncryptAndSignMessages"), false);
      _useJLogging = yDocument.GetInfo(new XmlPath(omaPath, "UseJLogging"), false);

      // These three flags are read as text. Boolean.Parse accepts only "True" or "False"
      // (case-insensitive), and any other text falls back to the default instead of failing the
      // read.
      string tempString = yDocument.GetInfo(new XmlPath(omaPath, "UseHostNames"), "True");
      try
      {
        _useHostNames = System.Boolean.Parse(tempString);
      }
      catch
      {
        _useHostNames = true;
      }

      tempString = yDocument.GetInfo(new XmlPath(omaPath, "UseActiveDirectory"), "True");
      try
      {
        _useActiveDirectory = System.Boolean.Parse(tempString);
      }
      catch
      {
        _useActiveDirectory = true;
      }

      tempString = yDocument.GetInfo(new XmlPath(omaPath, "WaitForAvailableDBs"), "False");
      try
      {
        _waitForAvailableDBs = System.Boolean.Parse(tempString);
      }
      catch
      {
        _waitForAvailableDBs = false;
      }

      // Default 11002, the same as the field initializer.
      _hostTellerPortNummer = yDocument.GetInfo(new XmlPath(omaPath, "HostTellerPortNumber"), 11002);
      _subscriptionActivatorMaximumThreadCount = yDocument.GetInfo(new XmlPath(omaPath, "SubscriptionActivatorMaximumThreadCount"), 0);

      EnumWalker edvServiceAccountTypeWalker = new EnumWalker(typeof(ServiceAccount));
      // The text is matched against the ServiceAccount member names, and WriteToXml stores the
      // name via ToString, so the value round-trips.
      string typeName = yDocument.GetInfo(new XmlPath(omaPath, "ServiceAccountType"), "LocalSystem");
      _serviceAccountType = (ServiceAccount)edvServiceAccountTypeWalker.GetValueFromName(typeName);

      // Datenbankzugriffsdaten aus dem Bereich SqlConnect in die entsprechenden Property-Variable abgefüllt.
      this._sqlServerDaten.ReadFromXml(yDocument, new XmlPath(yRootPath, "SqlConnection"));

      // Bug beim Umbau der Konfiguration
      if (_sqlServerDaten.ServerName == "") _sqlServerDaten.ServerName = ".";
      // An empty server name becomes ".", and an empty database name becomes "CALNETECAdmin".
      if (_sqlServerDaten.Database == "") _sqlServerDaten.Database = "CALNETECAdmin";

      // Without a SQL user name, integrated security is forced, so no SQL login with a blank user
      // is ever configured.
      if (!_sqlServerDaten.IntegratedSecurity && _sqlServerDaten.UserName == "")
        _sqlServerDaten.IntegratedSecurity = true;

      // RemoteChannels
      foreach (XmlNode node in yDocument.InfoDocumentNode.ChildNodes)
      {
        // The channel list is searched among the direct children of InfoDocumentNode, not under
        // yRootPath, and only the first match is loaded. If no such node exists, ChannelConfigs
        // keeps its earlier contents, also after ResetToDefault.
        if (node.Name == "RemoteChannels")
        {
          XmlNode remChannelsNode = node;
          this.ChannelConfigs.LoadFromSubNodes(remChannelsNode);

          // Es reicht, wenn der erste Node gefunden wurde
          break;
        }
      }
      
    }

    /// <summary>
    /// Die Konfigurationsdaten für den CoreAdmin-Service werden in ein Xml-Dokument geschrieben.
    /// </summary>
    /// <param name="yDocument">Der Zeiger in das Xml-Dokument auf die Konfigurationsdaten für den CoreAdmin-Service</param>
    /// <param name="yRootPath">der Pfad, in dem die Konfigurationsdaten in das Xml-Dokument geschrieben werden.</param>
    public bool WriteToXml(XmlInfoDocument yDocument, XmlPath yRootPath)
    {
      // Im folgenden Pfad stehen die Konfigurationsdaten
      XmlPath omaPath = new XmlPath(yRootPath, "CoreAdminService");

      // Must write every key that ReadFromXml reads, or the value returns to its fallback on the
      // next load.
      yDocument.SetInfo(new XmlPath(omaPath, "EventLogName"), _eventLogName);
      yDocument.SetInfo(new XmlPath(omaPath, "EventLogSource"), _eventLogSource);
      yDocument.SetInfo(new XmlPath(omaPath, "WindowsServiceName"), _serviceName);
      yDocument.SetInfo(new XmlPath(omaPath, "ServiceUserName"), _serviceUserName);
      yDocument.SetInfo(new XmlPath(omaPath, "ServicePassword"), _servicePassWord);
      yDocument.SetInfo(new XmlPath(omaPath, "DependentServiceNames"), _dependentServiceNames);
      // Written as the enum member name so that ReadFromXml can map it back.
      yDocument.SetInfo(new XmlPath(omaPath, "ServiceAccountType"), _serviceAccountType.ToString());

      // Namen der Rechner an die Remote-Services sollen nicht über IP, sondern über
      // Namen adrssiert werden?
      yDocument.SetInfo(new XmlPath(omaPath, "UseHostNames"), _useHostNames.ToString());
      yDocument.SetInfo(new XmlPath(omaPath, "UseActiveDirectory"), _useActiveDirectory.ToString());
      yDocument.SetInfo(new XmlPath(omaPath, "HostTellerPortNumber"), _hostTellerPortNummer.ToString());

      yDocument.SetInfo(new XmlPath(omaPath, "WatchDogServiceName"), _watchDogServiceName);
      yDocument.SetInfo(new XmlPath(omaPath, "CoreAdminHostSpecification"), _coreAdminHostSpec);
      yDocument.SetInfo(new XmlPath(omaPath, "DelayStartSeconds"), _delayStartSeconds);
      yDocument.SetInfo(new XmlPath(omaPath, "ServerLogsEnabled"), _serverLogsEnabled);

      yDocument.SetInfo(new XmlPath(omaPath, "EncryptAndSignMessages"), _encryptAndSignMessages);
      yDocument.SetInfo(new XmlPath(omaPath, "UseJLogging"), _useJLogging);

      // Boolean-Variable ins Xml-Dokument schreiben
      yDocument.SetInfo(new XmlPath(omaPath, "WaitForAvailableDBs"), _waitForAvailableDBs);

      yDocument.SetInfo(new XmlPath(omaPath, "SubscriptionActivatorMaximumThreadCount"), _subscriptionActivatorMaximumThreadCount);

      // Here the last matching child wins, while ReadFromXml takes the first.
      XmlNode remChannelsNode = null;
      foreach (XmlNode node in yDocument.InfoDocumentNode.ChildNodes)
      {
        if (node.Name == "RemoteChannels")
        {
          remChannelsNode = node;
        }
      }

      if (remChannelsNode == null)
      {
        // A new node goes under XdDocument.DocumentElement, while reading looks under
        // InfoDocumentNode. Both must be the same element for the channels to load again.
        remChannelsNode = yDocument.XdDocument.CreateElement("RemoteChannels");
        yDocument.XdDocument.DocumentElement.AppendChild(remChannelsNode);
      }

      _channelConfigs.SaveToNodeAsSubNodes(remChannelsNode);

      // Datenbankzugriffsdaten in das Xml-Dokument schreiben
      this._sqlServerDaten.SaveToXml(yDocument, new XmlPath(yRootPath, "SqlConnection"));

      // Always true; failures surface only as exceptions.
      return true;
    }

    public void LoadFrom(string yFileName)
    {
      // The root element name must match the one in SaveAs.
      string myroot = "CoreAdminConfig";
      XmlInfoDocument myDocument = new XmlInfoDocument(yFileName);
      // _fileName is set only after a successful read, so a failed load keeps the previous target
      // of SaveToLastSource.
      this.ReadFromXml(myDocument, new XmlPath(myroot, XmlPathType.Absolut));

      // Welchen Namen hat die letzte Konfigurationsdatei?
      _fileName = yFileName;
    }

    public bool SaveAs(string yFileName)
    {
      string myroot = "CoreAdminConfig";
      // A fresh document is built, so anything in the target file that WriteToXml does not produce
      // is lost on save.
      XmlInfoDocument myDocument = new XmlInfoDocument();
      bool returnValue = this.WriteToXml(myDocument, new XmlPath(myroot, XmlPathType.Absolut));
      myDocument.SaveAs(yFileName);

      return returnValue;
    }

    public bool SaveToLastSource()
    {
      try
      {
        // Targets the file of the last LoadFrom, since SaveAs does not update _fileName. Any
        // exception is logged and reported as false.
        return SaveAs(this._fileName);
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler beim Speichern der statischen Config: \r\n" + new ExceptionInfo(ex));
      }
      return false;
    }
    
    /// <summary>
    /// Name des Services in der Diensteverwaltung
    /// </summary>
    private string _serviceName = string.Empty;
    public string ServiceName
    {
      get { return _serviceName; }
      set { _serviceName = value; }
    }


    /// <summary>
    /// Das LogFile, in der der Service seine Ereignisse eintragen soll
    /// </summary>
    private string _eventLogName = string.Empty;
    public string EventLogName
    {
      get { return _eventLogName; }
      set { _eventLogName = value; }
    }

    /// <summary>
    /// Source-Name, unter dem der Service seine Ereignisse im Eventlog ablegen soll
    /// </summary>
    private string _eventLogSource = string.Empty;
    public string EventLogSource
    {
      get { return _eventLogSource; }
      set { _eventLogSource = value; }
    }

    /// <summary>
    /// Die Rechner, an den sich dieser Service ansprechen kann
    /// </summary>
    private RemoteChannelStaticConfigurationCollection _channelConfigs = new RemoteChannelStaticConfigurationCollection();
    /// <summary>
    /// No setter. Contents change only through the list itself or a RemoteChannels node during
    /// ReadFromXml.
    /// </summary>
    public RemoteChannelStaticConfigurationCollection ChannelConfigs
    {
      get { return _channelConfigs; }
    }

    /// <summary>
    /// Set only by LoadFrom; empty until a file has been loaded.
    /// </summary>
    private string _fileName = string.Empty;

    /// <summary>
    /// Der Username des Accounts, mit dem der Service laufen soll.
    /// </summary>
    private string _serviceUserName = string.Empty;
    public string ServiceUserName
    {
      get { return _serviceUserName; }
      set { _serviceUserName = value; }
    }

    /// <summary>
    /// Das Passwort des Accounts, mit dem der Service laufen soll.
    /// </summary>
    private string _servicePassWord = string.Empty;
    public string ServicePassWord
    {
      get { return _servicePassWord; }
      set { _servicePassWord = value; }
    }

    /// <summary>
    /// Art des Benutzerkontos, unter dem der Service laufen soll (vordefiniert von Microsoft)
    /// </summary>
    private ServiceAccount _serviceAccountType = ServiceAccount.LocalSystem;
    public ServiceAccount ServiceAccountType
    {
      get { return _serviceAccountType; }
      set { _serviceAccountType = value; }
    }

    /// <summary>
    /// Die Services, von denen der OMA-Services abhängig ist.
    /// Beim Start des OMAServices werden alle diese Hintergrund-Dienste ebenfalls automatisch gestartet.
    /// </summary>
    private string _dependentServiceNames = string.Empty;
    public string DependentServiceNames
    {
      get { return _dependentServiceNames; }
      set { _dependentServiceNames = value; }
    }

    /// <summary>
    /// Die Eigenschaft ist nur für interne Zwecke verfügbar. Anwender können die Eigenschaft
    /// auch verwenden - etwa um eine zu kurze Startzeit des Services zu verlängern.
    /// </summary>
    private int _delayStartSeconds = 0;
    /// <summary>
    /// No range check; any int is stored and written as is.
    /// </summary>
    public int DelayStartSeconds
    {
      get { return _delayStartSeconds; }
      set { _delayStartSeconds = value; }
    }

    /// <summary>
    /// Inf das Flag nicht gesetzt, so werden IP-Adressen aufgelöst und zur Kenntlichmachung von
    /// Remote-Services können IP-Adressen verwendet werden.
    /// </summary>
    private bool _useHostNames = true;
    public bool UseHostNames
    {
      get { return _useHostNames; }
      set { _useHostNames = value; }
    }

    /// <summary>
    /// Sollen für die Auflösung der Rechnernamen das Active Directory verwendet werden?
    /// </summary>
    private bool _useActiveDirectory = true;
    public bool UseActiveDirectory
    {
      get { return _useActiveDirectory; }
      set { _useActiveDirectory = value; }
    }

    /// <summary>
    /// Der TCP-Port, an dem der WatchDog horcht.
    /// Voreinstellung ist 11002.
    /// </summary>
    private int _hostTellerPortNummer = 11002;
    /// <summary>
    /// No range check on the port value.
    /// </summary>
    public int HostTellerPortNumber
    {
      get { return _hostTellerPortNummer; }
      set { _hostTellerPortNummer = value; }
    }

    private string _watchDogServiceName = "WatchDog";
    public string WatchDogServiceName
    {
      get { return _watchDogServiceName; }
      set { _watchDogServiceName = value; }
    }

    private string _coreAdminHostSpec = "";
    public string CoreAdminHostSpec
    {
      // Only the getter trims, so WriteToXml stores the untrimmed text.
      get { return _coreAdminHostSpec.Trim(); }
      set { _coreAdminHostSpec = value; }
    }
    
    /// <summary>
    /// Sind Serverlogs aktiv? Dann werden Systemereignisse von Transaktionalen verbreitet.
    /// Die Option sollte wegen der Performance möglichst deaktiviert sein.
    /// Im Normalfall wird diese von WatchDog automatisch eingeschaltet, wenn eine Netzwerk-Logdatei (NOL) registriert wird
    /// </summary>
    private bool _serverLogsEnabled = true;
    public bool ServerLogsEnabled
    {
      get { return _serverLogsEnabled; }
      set { _serverLogsEnabled = value; }
    }

    private bool _waitForAvailableDBs = false;
    public bool WaitForAvailableDBs
    {
      get
      {
        return _waitForAvailableDBs;
      }
      set
      {
        _waitForAvailableDBs = value;
      }
    }

    private int _subscriptionActivatorMaximumThreadCount = 0;
    public int SubscriptionActivatorMaximumThreadCount
    {
      get
      {
        return _subscriptionActivatorMaximumThreadCount;
      }
      set
      {
        _subscriptionActivatorMaximumThreadCount = value;
      }
    }

    private bool _encryptAndSignMessages = false;
    public bool EncryptAndSignMessages
    {
      get
      {
        return _encryptAndSignMessages;
      }
      set
      {
        _encryptAndSignMessages = value;
      }
    }

    /// <summary>
    /// Zugriffsdaten auf den SqlServer, auf dem sich die für den OMA relevanten Datenbanken befinden
    /// </summary>
    private SqlServerConnectionData _sqlServerDaten;
    /// <summary>
    /// A null assigned here makes later ReadFromXml and WriteToXml calls throw
    /// NullReferenceException.
    /// </summary>
    public SqlServerConnectionData SqlServerDaten
    {
      get { return _sqlServerDaten; }
      set { _sqlServerDaten = value; }
    }

    private bool _useJLogging = false;
    public bool UseJLogging
    {
      get
      {
        return _useJLogging;
      }
      set
      {
        _useJLogging = value;
      }
    }

  }
}
