/*
 * Serves login-related requests across remoting, since it derives from MarshalByRefObject.
 * Identity and mandant checks are passed on to the security manager that the provider returns on
 * each call. Core authenticity is checked against two things: a rotating passphrase kept per
 * CoreCredentials, and the public key in that core's dynamic configuration. Workstation host names
 * are mapped to GUIDs through a "WorkstationIds" settings list; this list is cached, shared by the
 * workstation methods, guarded by one lock, and dropped after a write so that the next read
 * reloads it. Login availability comes from a counter, a stack of reasons and an external reason,
 * and login stays blocked until SetLoginEnabledInitialized resets the counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.Crypt;
using System.Web;
using System.Runtime.Remoting;
using System.Net;
using System.Resources;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common.Infos;
using CALNETEC.Globalization;
using CALNETEC.Environment.Session;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Security.Shared;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Environment.Admin.Configuration;
using CALNETEC.Environment.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Authentication
{
  public class AuthenticationManager 
    : MarshalByRefObject
    , IAuthenticationManager
  {
    #region PRIVATES
    
    private ISecurityManagerProvider _securityManagerProvider;
    private LizenzManager _lizenzManager;
    private CoreDynamicConfigurationManager _coreConfigManager;
    private CALNETEC.Infos.InfoManager _infoManager;

    /// <summary>
    /// Fixed GUID used as the session id both when obtaining the configuration path and when
    /// writing the workstation list; every such call passes this same value.
    /// </summary>
    private Guid myDummyLockSessionId = new Guid("{718ADB50-AD0D-4aab-8A93-85F20B13C903}");

    /// <summary>
    /// Filled on first use by the ConfigurationInfoNamespace property, then reused.
    /// </summary>
    private InfoNamespace _configurationInfoNamespace;

    /// <summary>
    /// Passphrases per core credentials; an entry is created the first time a credentials object is
    /// looked up.
    /// </summary>
    private CoreParoleHolderCollection _coreParoles = new CoreParoleHolderCollection();

    /// <summary>
    /// Null means the next GetCachedWorkstationListe call reloads the list from configuration;
    /// callers receive and may modify this same instance.
    /// </summary>
    private InfoSettingsCollection _cachedWorkstationListe;
    /// <summary>
    /// Guards the cache and any enumeration of it. GetWorkstationIdFromHostName adds to the cached
    /// collection while holding this lock, so other holders never see the table change during a
    /// loop.
    /// </summary>
    private object _lockObjectWorkstationListe = new object();

    #region PRIVATE CLASSES

    /// <summary>
    /// Linear list keyed by CoreCredentials.Equals, with no index or removal.
    /// </summary>
    private class CoreParoleHolderCollection : System.Collections.CollectionBase
    {
      public class CoreParoleHolder
      {
        private CoreCredentials _credentials;
        private string _parole = string.Empty;
        /// <summary>
        /// Starts at MinValue so that the first Parole read always generates a phrase.
        /// </summary>
        private DateTime _paroleCreated = DateTime.MinValue;

        public CoreParoleHolder(CoreCredentials yCredentials)
        {
          _credentials = yCredentials;
        }

        public CoreCredentials Credentials
        {
          get { return _credentials; }
          set { _credentials = value; }
        }

        /// <summary>
        /// Regenerates the phrase when it is older than ten minutes. Example: created at 12:00, a
        /// read at 12:09 returns the same phrase, and a read at 12:11 returns a new one and
        /// restarts the clock. A value fetched before a rotation no longer matches the one
        /// CheckCoreAuthenticity passes on.
        /// </summary>
        public string Parole
        {
          get
          {
            if (_paroleCreated.AddMinutes(10) < DateTime.Now)
            {
              _parole = CALNETEC.Common.RandomName.GetSatz();
              _paroleCreated = DateTime.Now;
            }
            return _parole;
          }
        }

      }
    
      /// <summary>
      /// Scans every holder, so if several are equal the last one wins. When none matches, a holder
      /// is added, which means any lookup, including a read through GetCoreParole, registers
      /// unknown credentials.
      /// </summary>
      public string this[CoreCredentials yCoreCredentials]
      {
        get
        {
          bool found = false;
          string ret = string.Empty;
          foreach (CoreParoleHolder cph in List)
          {
            if (cph.Credentials.Equals(yCoreCredentials))
            {
              found = true;
              ret = cph.Parole;
            }
          }
          if (! found)
          {
            CoreParoleHolder cphnew = new CoreParoleHolder(yCoreCredentials);
            List.Add(cphnew);
            ret = cphnew.Parole;
          }
          return ret;
        }
      }
    }

    #endregion

    /// <summary>
    /// Starts at 9999, so LoginIsPossible is false until SetLoginEnabledInitialized sets it to 0.
    /// Each PushDisableLogin adds one and each effective PopEnableLogin subtracts one.
    /// </summary>
    private int _loginPossible = 9999;
    /// <summary>
    /// Reasons with the newest at index 0. This list is also the lock object for the external
    /// reason and the counter updates.
    /// </summary>
    private List<string> _loginNotPossibleReasons = new List<string>();
    /// <summary>
    /// When not blank, this reason overrides the counter and blocks login.
    /// </summary>
    private string _externalReasonNotPossible = "";

    #endregion


    /// <summary>
    /// Stores the four collaborators as given; they are not checked for null.
    /// </summary>
    public AuthenticationManager(
      ISecurityManagerProvider ySecurityManagerProvider,
      LizenzManager yLizenzManager, 
      CoreDynamicConfigurationManager yCoreConfigManager,
      InfoManager yInfoManager)
    {
      _securityManagerProvider = ySecurityManagerProvider;
      _lizenzManager = yLizenzManager;
      _coreConfigManager = yCoreConfigManager;
      _infoManager = yInfoManager;
    }

    public CheckUserIdentityResult CheckUserIdentityAdvanced(string yUsername, string yPassWordOrHash, SecurityPasswortTransport yPWTransport, SecurityLayerType yLayer, int yMaximumWrongAttemptCount, ExceptionListener yListener)
    {
      return _securityManagerProvider.SecurityManager.CheckUserIdentityAdvanced(yUsername, yPassWordOrHash, yPWTransport, yLayer, yMaximumWrongAttemptCount, yListener);
    }

    public CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(string ySID, ExceptionListener yListener)
    {
      // Passes a fixed true as the second argument to the security manager.
      return _securityManagerProvider.SecurityManager.CheckUserIdentityByWindowsSIDAdvanced(ySID, true, yListener);
    }

    public bool UserAllowedLogin(Guid yUserId, Guid yMandantId, SecurityLayerType yLayer)
    {
      return _securityManagerProvider.SecurityManager.IsUserAllowedToUseMandant(yUserId, yMandantId, yLayer);
    }

    /// <summary>
    /// Returns true only if every step succeeds: the credentials are non-null, a non-empty phrase
    /// exists, a configuration for the core name has a public key, and the signed message has both
    /// Message and Signation. Crypt.VerifySignedMessage must then accept it against that phrase.
    /// Each failing step only logs a message and leaves the result false.
    /// </summary>
    public bool CheckCoreAuthenticity(CoreCredentials yCoreCredentials, SignedMessage ySignedMessage)
    {
      bool ret = false;
      if (yCoreCredentials != null)
      {
        DebugLog.WriteLine("AUTHENTICATIONMANAGER: Checke Core Authentizität für Core " + yCoreCredentials.CoreName);
        // Verification exceptions are collected here and are not passed to any caller.
        ExceptionListener excListen = new ExceptionListener("CheckCoreAuthenticity");
        // Uses the same store as GetCoreParole, so a core is expected to fetch and sign that
        // phrase first. The first lookup here instead creates a fresh phrase.
        string parole = _coreParoles[yCoreCredentials];
        if (parole != null && parole != string.Empty)
        {
          DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Parole lautet:" + parole);
          string coreName = yCoreCredentials.CoreName;
          CoreDynamicConfiguration conf = _coreConfigManager.GetCoreDynamicConfiguration(coreName);
          if (conf != null)
          {
            DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Config geladen.");
            PublicRSAKey key = conf.CorePublicKey;
            if (key != null)
            {
              if (ySignedMessage != null)
              {
                if (ySignedMessage.Message != null && ySignedMessage.Signation != null)
                {
                  if (Crypt.VerifySignedMessage(parole, ySignedMessage, key, excListen))
                  {
                    DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": SignedMessage erfolgreich geprüft=authentiziert");
                    ret = true;
                  }
                  else
                  {
                    DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": SignedMessage NICHT VERIFIZIERT!!!!!!");
                  }
                }
                else
                {
                  DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Keine Message oder keine Signation in SignedMessage.");
                }
              }
              else
              {
                DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Es wurde keine SignedMessage übergeben.");
              }
            }
            else
            {
              DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Kein PublicKey in Config.");
            }
          }
          else
          {
            DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Keine Config bekommen.");
          }
        }
        else
        {
          DebugLog.WriteLine("AUTHENTICATIONMANAGER: Für Core " + yCoreCredentials.CoreName + ": Keine Parole bekannt.");
        }
      }
      else
      {
        DebugLog.WriteLine("AUTHENTICATIONMANAGER: Keine Core-Credentials bekommen.");
      }
      return ret;
    }

    /// <summary>
    /// Returns the current phrase for these credentials, creating the entry or rotating the phrase
    /// as the indexer and Parole decide.
    /// </summary>
    public string GetCoreParole(CoreCredentials yCoreCredentials)
    {
      return _coreParoles[yCoreCredentials];
    }



    /// <summary>
    /// The list maps an id string to a name, and may map that name to an "ALIAS:"-prefixed
    /// substitution group. Example: "&lt;id&gt;"→"PC01" and "PC01"→"ALIAS:GROUPA" give Name PC01
    /// and SubstitutionGroup GROUPA. An unknown id returns null, and a failed list read throws
    /// InvalidOperationException to the caller. Unlike GetWorkstationInfos, the name is not trimmed
    /// before the alias lookup.
    /// </summary>
    public WorkstationInfo GetWorkstationInfoFromId(Guid yWSId)
    {
      InfoSettingsCollection settingsWSList = this.GetCachedWorkstationListe();
      object _existsName = settingsWSList[yWSId.ToString(), null];
      if (_existsName != null)
      {
        // WorkstationInfos bilden!
        WorkstationInfo wsi = new WorkstationInfo();
        wsi.ID = yWSId;
        wsi.Name = (string)_existsName;
        // SubstitutionGroupName ist in der List als Alias verzeichnet (mit Prefix "ALIAS:")
        string isAliasName = settingsWSList[wsi.Name, null] as string;
        if (isAliasName != null)
        {
          if (isAliasName.StartsWith("ALIAS:"))
          {
            isAliasName = isAliasName.Substring("ALIAS:".Length);
          }
          wsi.SubstitutionGroup = isAliasName;
        }
        return wsi;
      }
      return null;
    }

    /// <summary>
    /// Returns one entry per id→name pair. Per-entry failures are swallowed: a key that is not a
    /// GUID or a value that is not a string skips that entry. A failed list read is recorded only
    /// in a local listener, and an empty array is returned.
    /// </summary>
    public WorkstationInfo[] GetWorkstationInfos()
    {
      ArrayList wsArList = new ArrayList();
      ExceptionListener excListen = new ExceptionListener("GetWorkstationInfos");
      try
      {
        lock (_lockObjectWorkstationListe) // keine aktualisierung einer tabelle in der zwischenzeit erlauben (ist vielleicht zu harte sync.)
        {
          InfoSettingsCollection settingsWSList = this.GetCachedWorkstationListe();
          foreach (DictionaryEntry de in settingsWSList.Table)
          {
            try
            {
              string stWSID = (string)de.Key;
              string stWSName = (string)de.Value;
              // Alias rows are keyed by name and carry the prefixed group, so they are not
              // workstations themselves.
              if (!stWSName.StartsWith("ALIAS:")) // wir wollen keine aliases
              {
                WorkstationInfo wsi = new WorkstationInfo();
                wsi.ID = new Guid(stWSID);
                wsi.Name = stWSName.Trim();
                // SubstitutionGroupName ist in der List als Alias verzeichnet (mit Prefix "ALIAS:")
                string isAliasName = settingsWSList[stWSName.Trim(), null] as string;
                if (isAliasName != null)
                {
                  if (isAliasName.StartsWith("ALIAS:"))
                  {
                    isAliasName = isAliasName.Substring("ALIAS:".Length);
                  }
                  wsi.SubstitutionGroup = isAliasName;
                }
                wsArList.Add(wsi);
              }
            }
            catch
            {
            }
          }
        }
      }
      catch (Exception ex)
      {
        excListen.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return wsArList.ToArray(typeof(WorkstationInfo)) as WorkstationInfo[];
    }

    /// <summary>
    /// Matches the host name case-insensitively against stored values and returns the first
    /// matching key as a GUID. An unknown host gets a new GUID that is written to configuration. A
    /// known host whose name row points to a substitution group returns that group's id instead.
    /// Any exception is only logged, and the result is then Guid.Empty.
    /// </summary>
    public Guid GetWorkstationIdFromHostName(string yWorkstationHostName, ExceptionListener yListener)
    {
      ExceptionListener excListen = yListener.NewSubListener("GetWorkstationIdFromHostName");
      Guid ret = Guid.Empty;
      try
      {
        lock (_lockObjectWorkstationListe) 
        {
          InfoSettingsCollection settingsWSList = this.GetCachedWorkstationListe();
          bool sbOk = false;
          string hostName = "";
          foreach (string key in settingsWSList.Table.Keys)
          {
            try
            {
              string hostName2 = (string)settingsWSList[key, ""];
              if (hostName2.ToUpper().Equals(yWorkstationHostName.ToUpper())) // Name nicht Case-sensitive
              {
                ret = new Guid(key);
                hostName = hostName2;
                sbOk = true;
                break;
              }
            }
            catch { }
          }
          // Example: an unknown "PC09" adds "<newid>"→"PC09" to the cached list and saves the
          // whole list. If the save fails, Guid.Empty is returned, but the pair stays in the
          // cached list, so a later call for PC09 finds it.
          if (! sbOk)
          {
            DebugLog.WriteLine(string.Format("AUTHENTICATIONMANAGER: Workstation-ID {0} unbekannt, daher neue ID", yWorkstationHostName));
            // GUID erzeugen
            ret = Guid.NewGuid();
            // in Konfig schreiben
            settingsWSList.Add(ret.ToString(), yWorkstationHostName);
            if (this.ConfigurationInfoNamespace.SetInfo(this.myDummyLockSessionId, new InfoNodePath("WorkstationIds"), settingsWSList, excListen))
            {
              if (excListen.LastExceptionInfo == null)
              {
                // The cache is dropped so that the next read reloads the saved list.
                this._cachedWorkstationListe = null; // cache nun verwerfen da nun geändert
              }
              else
              {
                ret = Guid.Empty;
              }
            }
            else
            {
              ret = Guid.Empty;
            }
          }
          else
          {
            // Eine mögliche SubstitutionGroup suchen (prüfung muß hier schon geschehen sein)
            string isAliasName = settingsWSList[hostName, null] as string;
            if (isAliasName != null && isAliasName.StartsWith("ALIAS:"))
            {
              isAliasName = isAliasName.Substring("ALIAS:".Length);
            }
            if (! StringHelpers.IsNullOrEmpty(isAliasName))
            {
              // Errors in the group lookup are judged only through this separate listener. If that
              // lookup fails or yields Guid.Empty, the host's own id is kept. A group name that is
              // not yet a value in the list gets a new id stored, just like an unknown host. The
              // recursion works because the lock is re-entrant.
              ExceptionListener excListenSub = yListener.NewExceptionListenerNotLinked("SearchForAlias");
              Guid retSub = this.GetWorkstationIdFromHostName(isAliasName, excListenSub);
              if (! excListenSub.HasCatchedExceptions && retSub != Guid.Empty)
              {
                ret = retSub;
              }
            }
          }
        }
        DebugLog.WriteLine(string.Format("AUTHENTICATIONMANAGER: Workstation-ID für Host {0} ermittelt:{1}", yWorkstationHostName, ret));
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine(string.Format("AUTHENTICATIONMANAGER: Fehler beim Ermitteln der ID für Workstation-Host {0}: {1}", yWorkstationHostName, ex.Message));
      }
      return ret;
    }

    /// <summary>
    /// Resolves the SID to a user id, then keeps only those licensed mandants for the given culture
    /// that UserAllowedLogin accepts for the layer. An empty user id yields an empty array.
    /// Exceptions go to yListener, and the mandants gathered so far are returned.
    /// </summary>
    public MandantenInfo[] GetPossibleMandantenByWindowsSID(string ySID, string yLanguageCulture, SecurityLayerType yLayer, ExceptionListener yListener)
    {
      ArrayList mandArList = new ArrayList();
      try
      {
        // nach SID suchen
        CheckUserIdentityResult cuir = this.CheckUserIdentityByWindowsSIDAdvanced(ySID, yListener);
        if (cuir.ValidatedUserID != Guid.Empty)
        {
          // Mandanten ermitteln (Authent)
          MandantenInfo[] mandInfos = _lizenzManager.GetAvailableMandanten(yLanguageCulture);
          foreach (MandantenInfo mi in mandInfos)
          {
            if (this.UserAllowedLogin(cuir.ValidatedUserID, mi.ID, yLayer))
            {
              mandArList.Add(mi);
            }
          }
        }
      }
      catch (Exception ex)
      {
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return mandArList.ToArray(typeof(MandantenInfo)) as MandantenInfo[];
    }


    /// <summary>
    /// Returns Guid.Empty when the security manager throws; the exception is added to yListener.
    /// </summary>
    public Guid GetDefaultMandantIDByWindowsSID(string ySID, ExceptionListener yListener)
    {
      Guid ret = Guid.Empty;
      try
      {
        // suche Benutzer zu SID
        ret = _securityManagerProvider.SecurityManager.GetUserIdentityDefaultMandantIDByWindowsSID(ySID, yListener);
      }
      catch (Exception ex)
      {
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return ret;
    }

    private InfoNamespace ConfigurationInfoNamespace
    {
      get
      {
        if (this._configurationInfoNamespace == null)
        {
          ConfigurationPathTeller cfgPT = _infoManager.GetConfigurationPathTeller(this.myDummyLockSessionId);
          this._configurationInfoNamespace = _infoManager.GetInfoNamespace(cfgPT);
        }
        return this._configurationInfoNamespace;
      }
    }

    /// <summary>
    /// Returns the cached instance if present. Otherwise it reads "WorkstationIds" and caches the
    /// result. A read that records exceptions or yields null throws InvalidOperationException and
    /// leaves the cache empty. Callers already holding the lock can call this because the lock is
    /// re-entrant.
    /// </summary>
    private InfoSettingsCollection GetCachedWorkstationListe()
    {
      lock (this._lockObjectWorkstationListe)
      {
        if (this._cachedWorkstationListe != null)
        {
          return this._cachedWorkstationListe;
        }
        InfoSettingsCollection settingsReturn = new InfoSettingsCollection();
        ExceptionListener excListen = new ExceptionListener("GetWorkstationListe");
        InfoSettingsCollection settingsWSList = this.ConfigurationInfoNamespace.GetInfo(new InfoNodePath("WorkstationIds"), settingsReturn, excListen);
        if (excListen.HasCatchedExceptions || settingsWSList == null)
        {
          throw new InvalidOperationException("Workstation-Liste konnte nicht gelesen werden.");
        }
        this._cachedWorkstationListe = settingsWSList;
        return settingsWSList;
      }
    }

    /// <summary>
    /// A non-blank external reason wins; otherwise login is possible only when the counter is 0 or
    /// below. Example: after initialization the counter is 0, so login is possible;
    /// PushDisableLogin("backup") makes it 1, so login is blocked; PopEnableLogin returns it to 0.
    /// </summary>
    public bool LoginIsPossible
    {
      get
      {
        lock (_loginNotPossibleReasons)
        {
          if (!StringHelpers.IsNullOrEmptyTrimmed(this._externalReasonNotPossible))
          {
            return false;
          }
        }
        return (_loginPossible <= 0);
      }
    }

    /// <summary>
    /// Precedence is the external reason, then the newest pushed reason, then an empty string.
    /// </summary>
    public string LoginNotPossibleReason
    {
      get
      {
        lock (_loginNotPossibleReasons)
        {
          if (!StringHelpers.IsNullOrEmptyTrimmed(this._externalReasonNotPossible))
          {
            return this._externalReasonNotPossible;
          }
          if (_loginNotPossibleReasons.Count > 0)
          {
            return _loginNotPossibleReasons[0];
          }
        }
        return "";
      }
    }

    /// <summary>
    /// Null is stored as an empty string, and an empty or whitespace-only reason counts as none.
    /// </summary>
    public void SetExternalReasonNotPossible(string yReason)
    {
      lock (_loginNotPossibleReasons)
      {
        _externalReasonNotPossible = yReason ?? "";
      }
    }

    public void ClearExternalReasonNotPossible()
    {
      lock (_loginNotPossibleReasons)
      {
        _externalReasonNotPossible = "";
      }
    }

    /// <summary>
    /// Pushes must be paired with pops. Two pushes need two pops before login is possible again.
    /// </summary>
    public void PushDisableLogin(string yReason)
    {
      lock (_loginNotPossibleReasons)
      {
        _loginPossible++;
        _loginNotPossibleReasons.Insert(0, yReason);
      }
    }

    /// <summary>
    /// Removes the newest reason, so reasons unwind in last-in-first-out order. When the counter is
    /// already 0 the call does nothing.
    /// </summary>
    public void PopEnableLogin()
    {
      lock (_loginNotPossibleReasons)
      {
        if (_loginPossible > 0)
        {
          _loginPossible--;
          if (_loginNotPossibleReasons.Count > 0)
          {
            _loginNotPossibleReasons.RemoveAt(0);
          }
        }
      }
    }

    /// <summary>
    /// Sets the counter to 0 without taking the lock and leaves the reason list untouched. Reasons
    /// pushed earlier therefore remain and can still be returned by LoginNotPossibleReason.
    /// </summary>
    public void SetLoginEnabledInitialized()
    {
      _loginPossible = 0;
    }

    /// <summary>
    /// Returns User.AdminUserID when ValidateSupportgefuehrt accepts the two codes, and Guid.Empty
    /// otherwise. Anything thrown is copied to yListener in the finally block.
    /// </summary>
    public Guid CheckUserIdentitySupportgefuehrt(string yCode1, string yCode2, ExceptionListener yListener)
    {
      ExceptionListener excListen = new ExceptionListener("CheckUserIdentitySupportgefuehrt");
      try
      {
        if (ValidateSupportgefuehrt(yCode1, yCode2))
        {
          return User.AdminUserID;
        }
      }
      catch (Exception ex)
      {
        excListen.AddExceptionInfo(new ExceptionInfo(ex));
      }
      finally
      {
        excListen.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }
      return Guid.Empty;
    }

    /// <summary>
    /// yCode2 is trimmed, upper-cased and stripped of spaces, read as hex bytes, then decoded to a
    /// GUID by Crypt.DecodeGuid. yCode1 must parse as GUID text. The result is true only when both
    /// GUIDs are equal; a null code, bad hex or a failed decode returns false.
    /// </summary>
    public bool ValidateSupportgefuehrt(string yCode1, string yCode2)
    {
      bool ret = false;
      try
      {
        Guid serverGuid = Crypt.DecodeGuid(StringHelpers.GetHexBytes(yCode2.Trim().ToUpper().Replace(" ", "")));
        Guid clientGuid;
        if (Guid.TryParse(yCode1, out clientGuid))
        {
          if (serverGuid == clientGuid)
          {
            ret = true;
          }
        }
      }
      catch
      {
      }
      return ret;
    }


  }
}
