using System;
using System.Collections.Generic;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting.Login
{
    /// <summary>
    /// Enthält Informationen für den CAClient zur Erstellung des Startobjekts der Anwendung.
    /// </summary>
    [Serializable]
    [Obsolete("Nur aus Gründen der Rückwärtskompatibilität vorhanden!")]
    public class ClientStartupInfo
    {
        private string _clientStartUpClassName = string.Empty;
        private string _clientStartUpClassAssemblyName = string.Empty;
        private string _clientAppDomainPrerequisitesClassName = string.Empty;

        private ModuleUrlInfo[] _moduleUrls = new ModuleUrlInfo[0];

        private string _coreName = string.Empty;

        private HashtableEx<string, string> _htexAdditionalClientAppSettings = new HashtableEx<string, string>();
        
        /// <summary>
        /// Initialisiert eine neue Instanz der ClientStartupInfo-Klasse.
        /// </summary>
        public ClientStartupInfo()
        {
        }

        /// <summary>
        /// Ruft den Namen der Klasse ab, die als Einstiegspunkt für den Client dient. Legt den Wert für diese Eigenschaft fest.
        /// </summary>
        public string ClientStartUpClassName
        {
            get
            {
                return _clientStartUpClassName;
            }
            set
            {
                _clientStartUpClassName = value;
            }
        }

        /// <summary>
        /// Ruft den Namen der Assembly ab, die die Klasse enthält, die als Einstiegspunkt für den Client dient. Legt den Wert für diese Eigenschaft fest.
        /// </summary>
        public string ClientStartUpClassAssemblyName
        {
            get
            {
                return _clientStartUpClassAssemblyName;
            }
            set
            {
                _clientStartUpClassAssemblyName = value;
            }
        }

        /// <summary>
        /// Ruft die Liste der Module ab, die die Assemblies beinhalten, die laut Servermeinung zum Starten der Anwendung notwendig sind. Legt den Wert für diese Eigenschaft fest.
        /// </summary>
        public ModuleUrlInfo[] ModuleUrls
        {
            get
            {
                return _moduleUrls;
            }
            set
            {
                _moduleUrls = value;
            }
        }

        /// <summary>
        /// Ruft den Namen des Cores ab. Legt den Wert für diese Eigenschaft fest.
        /// </summary>
        public string CoreName
        {
            get
            {
                return _coreName;
            }
            set
            {
                _coreName = value;
            }
        }

        public string ClientAppDomainPrerequisitesClassName
        {
            get
            {
                return _clientAppDomainPrerequisitesClassName;
            }

            set
            {
                _clientAppDomainPrerequisitesClassName = value;
            }
        }
        /// <summary>
        /// Importiert die angegebenen Werte in diese Instanz.
        /// </summary>
        public virtual void Import(ClientStartupInfo yOtherObject)
        {
            // A null yOtherObject throws here before any field is changed.
            _clientStartUpClassName = yOtherObject._clientStartUpClassName;
            _clientStartUpClassAssemblyName = yOtherObject._clientStartUpClassAssemblyName;
            _clientAppDomainPrerequisitesClassName = yOtherObject._clientAppDomainPrerequisitesClassName;
            
            // Each module entry is copied through its own Import, so this instance does not share
            // ModuleUrlInfo objects with the source.
            List<ModuleUrlInfo> tempModuleUrlInfos = new List<ModuleUrlInfo>();
            foreach (ModuleUrlInfo tempModuleUrlInfo in yOtherObject._moduleUrls)
            {
                ModuleUrlInfo tempNewModuleUrlInfo = new ModuleUrlInfo();
                tempNewModuleUrlInfo.Import(tempModuleUrlInfo);
                tempModuleUrlInfos.Add(tempNewModuleUrlInfo);
            }
            _moduleUrls = tempModuleUrlInfos.ToArray();
            
            _coreName = yOtherObject._coreName;

            // Keys are merged in, not replaced: existing keys not present in the source stay,
            // matching keys take the source value.
            foreach (string tempKey in yOtherObject._htexAdditionalClientAppSettings.Keys)
            {
                _htexAdditionalClientAppSettings[tempKey] = yOtherObject._htexAdditionalClientAppSettings[tempKey];
            }
        }
        /// <summary>
        /// Ruft ein Hashtable mit den zusätzlichen Einstellungen für die Client-Anwendung ab. Ermittelt den Wert dieser Eigenschaft.
        /// </summary>
        public HashtableEx<string, string> HtexAdditionalClientAppSettings
        {
            get
            {
                return _htexAdditionalClientAppSettings;
            }
        }
    }

    /// <summary>
    /// Adds a logging flag while staying assignable to the older base type, so both can be
    /// exchanged.
    /// </summary>
    [Serializable]
    public class ClientStartupInfo2: ClientStartupInfo
    {
        private bool _enableLogging;

        public ClientStartupInfo2()
            : base()
        {
        }

        public bool EnableLogging
        {
            get
            {
                return _enableLogging;
            }
            set
            {
                _enableLogging = value;
            }
        }

        /// <summary>
        /// Copies the flag only when the source is also a ClientStartupInfo2; from a plain base
        /// instance it keeps its current value.
        /// </summary>
        public override void Import(ClientStartupInfo yOtherObject)
        {
            base.Import(yOtherObject);

            if (yOtherObject is ClientStartupInfo2)
            {
                ClientStartupInfo2 tempCSI2 = yOtherObject as ClientStartupInfo2;
                _enableLogging = tempCSI2.EnableLogging;
            }
        }
    }
}
