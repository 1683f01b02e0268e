/*
 * Builds and checks automatic core configurations for an application from the module and
 * key-provider definitions that the update manager reports for its assemblies.
 * DoCoreAutoConfigForApplication gathers these definitions through CoreAutoConfigDefinition. It
 * then picks unused core, service, event-source and port values by scanning the existing core
 * configurations, fills a new CoreDynamicConfiguration step by step, and saves it. Afterwards it
 * re-checks the saved core with the same test that GetCoreNameWhichIsConfiguredForApplication
 * applies to each existing core. AssemblyDefinitionGetter is the path to the update manager and
 * filters definitions by application name, while missing DB pool entries are added to the
 * CoreAdmin configuration from the main database's connection data.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using System.ComponentModel;
using System.Configuration;
using System.ServiceProcess;
using System.ServiceModel.Description;
using System.Security.Cryptography.X509Certificates;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.XmlHelper;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Common.WCF;

using CALNETEC.Environment.Data.Configuration.Dynamic;

using CALNETEC.Update.Shared;

using CALNETEC.Environment.Admin.Configuration;


namespace CALNETEC.CoreAdmin.CoreInstallation
{
	/// <summary>
	/// Summary for CoreAutoConfigManager.
	/// </summary>
	public class CoreAutoConfigManager : MarshalByRefObject, ICoreAutoConfigManager
	{
		#region ctor
		//--------------------------
		// ctor
		//--------------------------
		public CoreAutoConfigManager(CAServiceRunTimeEnvironment yRuntimeEnvironment)
		{
			// The same runtime environment backs both this class and the definition getter, so
			// core configuration lookups and update manager lookups see one environment.
			_runtimeEnvironment = yRuntimeEnvironment;
			// The getter is created once per manager and passed into every
			// CoreAutoConfigDefinition built later.
			_definitionGetter = new AssemblyDefinitionGetter(yRuntimeEnvironment);
		}
		#endregion

		#region ICoreAutoConfigManager implementation
		//--------------
		// GetCoreNameWhichIsConfiguredForApplication
		//
		// prüft ob Core bereits zu Application paßt
		//--------------
		public string[] GetCoreNameWhichIsConfiguredForApplication(ApplicationInfo yApplicationInfo)
		{
			// Matches are collected in an ArrayList and copied into an array at the end, so
			// callers get an empty array rather than null when no core fits.
			ArrayList appliedCoreNames = new ArrayList();

			try
			{
				// CheckCoreKonfigurationForApplication catches its own errors, so an exception
				// here ends the whole scan; names already added before it are still returned.
				foreach(string coreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
				{
					if(CheckCoreKonfigurationForApplication(coreName,yApplicationInfo))
					{
						appliedCoreNames.Add(coreName);
					}
				}
			}
			catch(Exception exx)
			{
				// egal
				DebugLog.WriteLine(_logChannel,"Fehler beim prüfen der Core-Konfigurationen:\r\n" + new ExceptionInfo(exx));
			}

			string[] retNames = new string[0];
			if(appliedCoreNames.Count > 0)
			{
				retNames = new string[appliedCoreNames.Count];
				appliedCoreNames.CopyTo(retNames);
			}
			return retNames;
		}
		
		//--------------
		// DoCoreAutoConfigForApplication
		//
		// erstellt Core-Konfiguration für Application
		//--------------
		public string DoCoreAutoConfigForApplication(ApplicationInfo yApplicationInfo, System.Guid ySessionId)
		{
			// The empty string is the failure result; it is replaced by the core name only after
			// both the save and the re-check succeed.
			string createdCoreName = string.Empty;
			DebugLog.WriteLine(_logChannel,"Erstelle automatische CoreConfig für Application {0}...",new object[] {yApplicationInfo});

			// The constructor scans every assembly in the update path, so the whole definition
			// lookup happens here before anything is built.
			CoreAutoConfigDefinition coreAutoConfigDef = new CoreAutoConfigDefinition(yApplicationInfo,_definitionGetter);
			if(coreAutoConfigDef.Usable)
			{
				DebugLog.WriteLine(_logChannel,"Die ermittelten AutoConfig-Definitionen sind für Application {0} prinzipiell brauchbar.",new object[] {yApplicationInfo});
				// The core name comes from the first module definition's DefaultCoreName, with
				// "Core" as fallback when that is empty; GetUniqueCoreNameName then appends a
				// number if the name is taken.
				string soCoreName = coreAutoConfigDef.FirstModuleDefinition.DefaultCoreName;
				if(soCoreName == string.Empty)
				{
					soCoreName = "Core";
				}
				soCoreName = GetUniqueCoreNameName(soCoreName); // CoreName (z.b. "Core" evtl."Core1"); 
				
				// A null result means a fill step failed or threw, and in that case nothing is
				// saved.
				CoreDynamicConfiguration createdCoreConfig = CreateAutomaticCoreConfig(soCoreName,coreAutoConfigDef);
				if(createdCoreConfig != null)
				{
					createdCoreConfig.Name = soCoreName;
					// Save errors are collected in the listener instead of being thrown, so
					// HasCatchedExceptions is checked to detect a failed save.
					ExceptionListener exL = new ExceptionListener("AutoCoreConfig");
					_runtimeEnvironment.Environment.CoreConfigManager.SetConfiguration(createdCoreConfig,soCoreName,ySessionId,exL);
					if(exL.HasCatchedExceptions)
					{
						DebugLog.WriteLine(_logChannel,"Die für die Application {0} erstellte automatische Config (CoreName={1}) konnte aufgrund folgenden Fehlers nicht gespeichert werden:\r\n{2}",new object[] {yApplicationInfo,soCoreName,exL});
					}
					else // kein Fehler beim Speichern
					{
						// Gegencheck (auch für Dbs!)
						if(CheckCoreKonfigurationForApplication(soCoreName,yApplicationInfo))
						{
							createdCoreName = soCoreName;
						}
						else
						{
							// When the re-check fails, the configuration saved above stays in
							// place and only the returned name stays empty.
							DebugLog.WriteLine(_logChannel,"Die für die Application {0} erstellte automatische Config stand den Gegencheck auf die Application nicht durch!",new object[] {yApplicationInfo});
						}
					}
				}
				else
				{
					DebugLog.WriteLine(_logChannel,"Es konnte keine automatische CoreConfig für Application {0} erstellt werden (CreateAutomaticCoreConfig lieferte null)!",new object[] {yApplicationInfo});
				}
			}
			else
			{
				// Both reasons can be appended when neither a module definition nor a key provider
				// was found.
				string errStr = string.Format("Die ermittelten AutoConfig-Definitionen sind für Application {0} NICHT brauchbar: ",yApplicationInfo);
				if(coreAutoConfigDef.FirstModuleDefinition == null)
					errStr += "Kein CoreModul!! ";
				if(coreAutoConfigDef.KeyProviderDefinition == null)
					errStr += "Kein KeyProvider!! ";

				DebugLog.WriteLine(_logChannel,errStr);
			}

			DebugLog.WriteLine(_logChannel,"Erstellungsprozeß für eine automatische CoreConfig für Application {0} beendet, CoreName={1}",new object[] {yApplicationInfo,createdCoreName});

			// Callers test the returned name for emptiness to learn whether a usable core was
			// created.
			return createdCoreName;
		}

		#endregion

		#region Core-Config-Check für App
		//--------------------
		// CheckCoreKonfigurationForApplication
		//
		// Prüft ob Core für Application brauchbar
		//--------------------
		private bool CheckCoreKonfigurationForApplication(string yCoreName,ApplicationInfo yApplicationInfo)
		{
			// A core fits only if its configuration loads, has at least one core module, and every
			// module with a non-empty StartClassAssemblyName matches the first definition its
			// assembly declares for this application. Modules with an empty assembly name are
			// skipped and do not affect the result.
			bool retVal = false;
			
			DebugLog.WriteLine(_logChannel,"Prüfe, ob Core {0} zu Application {1} paßt...",new object[] {yCoreName,yApplicationInfo});
			try
			{
				CoreDynamicConfiguration coreConfig = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(yCoreName);
				if(coreConfig != null)
				{
					if(coreConfig.CoreModules.Count > 0)
					{
						// weiter turns false at the first module that does not fit, but the loop
						// goes on so that every module's verdict is logged.
						bool weiter = true;
						foreach(CoreModuleConfiguration coreModConfig in coreConfig.CoreModules)
						{
							string coreModAssemName = coreModConfig.StartClassAssemblyName;
							if(coreModAssemName != string.Empty)
							{
								// Only definitions whose ApplicationInfoName equals the
								// application name are returned; an empty array makes this module
								// fail.
								ModuleDefinitionAttribute[] modDefs = _definitionGetter.GetModDefsOfAssembly(coreModAssemName, yApplicationInfo);

								bool modDefOk = true;
								if(modDefs.Length > 0)
								{
									// The comparisons ignore case and use only modDefs[0]. The
									// core-level StartClassAssemblyName and client start class are
									// compared against each module's first definition, so all
									// modules must name the same core service and client.
									if(coreConfig.StartClassAssemblyName.ToUpper() != modDefs[0].CoreServiceAssemblyName.ToUpper())
									{
										modDefOk = false;
										DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) für Application {3}: StartClassAssemblyName ist nicht {4} !!!",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name,modDefs[0].CoreServiceAssemblyName});
									}
									if(coreConfig.ClientStartClassAssemblyName.ToUpper() != modDefs[0].ClientAssemblyName.ToUpper() ||
										coreConfig.ClientStartClassName.ToUpper() != modDefs[0].ClientStartClassName.ToUpper() )
									{
										modDefOk = false;
										DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) für Application {3}: ClientStartClass ist nicht {4} !!!",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name,modDefs[0].ClientStartClassName + " in " + modDefs[0].ClientAssemblyName});
									}
									if(coreModConfig.StartClassName.ToUpper() != modDefs[0].ModuleClassName.ToUpper())
									{
										modDefOk = false;
										DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) für Application {3}: Modul-StartClassName ist nicht {4} !!!",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name,modDefs[0].ModuleClassName});
									}
													
									// nun die ganzen Aliase durchlaufen
									ArrayList aliasNames = new ArrayList();
									// Every alias the definition requires must appear in the
									// module's DbMapping, ignoring case, while extra aliases in
									// the mapping are allowed. Example: mapping {A,B} with
									// definition {a} passes, but definition {A,C} fails on C.
									foreach(string ali in coreModConfig.DbMapping.DBAliasNames)
									{
										aliasNames.Add(ali.ToUpper());
									}
									foreach(string ali in modDefs[0].DBAliasNamen)
									{
										if(!aliasNames.Contains(ali.ToUpper()))
										{
											modDefOk = false;
											DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) für Application {3}: Alias {4} ist nicht definiert!!!",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name,ali});
										}
									}
								} // -> wenn Moduldefinitionen in Assembly existieren
								else
								{
									modDefOk = false;
								}

								// Fazit
								if(modDefOk)
								{
									DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) passt für Application {3}.",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name});
								}
								else
								{
									DebugLog.WriteLine(_logChannel,"Modul {0} von Core {1} (Assembly {2}) passt NICHT für Application {3} !!!!",new object[] {coreModConfig.ConfigName,coreConfig.Name,coreModAssemName,yApplicationInfo.Name});
									weiter = false;
								}
							}
						}

						// gesamtes Core auch OK ?
						if(weiter)
						{
							retVal = true;
						}
					} // -> wenn CoreModule vorhanden
					else
					{
						DebugLog.WriteLine(_logChannel,"Fehler in dynamischer CoreConfig für Core {0}: Es sind keine CoreModule definiert. Dieser Core ist für keine Application brauchbar.",new object[] {yCoreName});
					}
				} // -> if coreConfig != null
				else
				{
					DebugLog.WriteLine(_logChannel,"Die dynamische CoreConfig für Core {0} konnte nicht geladen werden.",new object[] {yCoreName});
				}
			}
			catch(Exception exx)
			{
				// An exception leaves retVal false, so a core whose configuration cannot be read
				// or compared counts as not fitting.
				DebugLog.WriteLine(_logChannel,"Fehler beim Prüfen der vorhandenen Konfiguration des Cores {0}:\r\n{1}",new object[] {yCoreName,new ExceptionInfo(exx)});
			}

			DebugLog.WriteLine(_logChannel,"Ergebnis:Core {0} paßt zu Application {1}={2}",new object[] {yCoreName,yApplicationInfo,retVal});
	
			return retVal;
		}
		#endregion

		#region ermittelt eindeutigen CoreName
		//--------------------------
		// GetUniqueCoreNameName
		//
		// liefert eindeutigen CoreNamen vom Default ausgehend (notfalls hinten ein
		// durchnummerierte Zahl anhängen)
		//--------------------------
		private string GetUniqueCoreNameName(string yDefaultCoreName)
		{
			// Tries yDefaultCoreName first, then appends 1, 2 and so on until no existing core
			// name matches, ignoring case. Example: with "Core" and "CORE1" existing, the first
			// two tries collide and "Core2" is returned. The core name list is read again on every
			// try.
			string soCoreName = yDefaultCoreName;
			int n = 0;
			while(true)
			{
				soCoreName = yDefaultCoreName;
				if(n > 0)
				{
					soCoreName += n.ToString();
				}
				bool gefunden = false;
				foreach(string curCoreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
				{
					if(curCoreName.ToUpper() == soCoreName.ToUpper())
					{
						gefunden = true; // Mist, Name bereits vorhanden -> nächster Versuch
						break;
					}
				}
				if(!gefunden)
				{
					break;
				}
				n++;
			}
			return soCoreName;
		}
		#endregion

		#region CoreConfig-Erstellung

		//--------------------------
		// CreateAutomaticCoreConfig
		//
		// erstellt für Core die CoreConfig, soweit es aufgrund der vorhandenen
		// Moduldefinitionen möglich ist.
		// @@ yCoreName hierher übergeben, weil das schon woanders geprüft wird!
		//--------------------------
		private CoreDynamicConfiguration CreateAutomaticCoreConfig(string yCoreName,CoreAutoConfigDefinition yCoreAutoConfigDef)
		{
			DebugLog.WriteLine(_logChannel,"Starte AutoConfig-Erstellung für Core {0}...",new object[] {yCoreName});
			
			// The new configuration is filled in place. The fill order matters because
			// FillClientAttributes reads the ClientStartClassName set by
			// FillCoreWindowsServiceData, and && stops at the first step that returns false.
			CoreDynamicConfiguration retConfig = new CoreDynamicConfiguration();
			bool success = true;
			// Checking Usable ensures FirstModuleDefinition and KeyProviderDefinition are non-null
			// before the fill methods dereference them.
			if(yCoreAutoConfigDef.Usable)
			{
				retConfig.Name = yCoreName;
				retConfig.CoreName = yCoreName;
				try
				{
					if(
						FillCoreWindowsServiceData(retConfig,yCoreAutoConfigDef.FirstModuleDefinition,yCoreAutoConfigDef.KeyProviderDefinition) &&
						FillCoreRemotingData(retConfig,yCoreAutoConfigDef.FirstModuleDefinition,yCoreAutoConfigDef.AppInfo)&& 
						FillClientAttributes(retConfig,yCoreAutoConfigDef.FirstModule)
						)
					{
						// Modules are added only after the service, remoting and client data are
						// in place.
						if(!FillAllCoreModules(retConfig,yCoreAutoConfigDef))
						{
							success = false;
						}
					}
					else
					{
						success = false;
					}
				}
				catch(Exception exx)
				{
					// Exceptions from any step land here, including those from creating database
					// entries in EnsureDbUniqueName, and they turn the result into null.
					DebugLog.WriteLine(_logChannel,"Fehler beim Erstellen der automatischen Config für Core {0} für Application {1}:\r\n{2}",new object[] {yCoreName,yCoreAutoConfigDef.AppInfo,new ExceptionInfo(exx)});
					success = false;
				}
			}
			else
			{
				success = false;
			}

			if(!success)
			{
				// On any failure the partly filled configuration is dropped, so callers see null
				// rather than an incomplete configuration.
				retConfig = null;
				DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0} konnte NICHT erfolgreich abgeschlossen werden.",new object[] {yCoreName});
			}
			else
			{
				DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0} erfolgreich abgeschlossen.",new object[] {yCoreName});
			}
			return retConfig;
		}


		//--------------------------
		// FillCoreWindowsServiceData
		//
		// trägt die für den eigentlichen CoreServie passenden Daten ein
		//--------------------------
		private bool FillCoreWindowsServiceData(CoreDynamicConfiguration yCoreConfig,ModuleDefinitionAttribute yModuleDef,KeyProviderDefinitionAttribute yKeyProviderDef)
		{
			DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: Trage WindowsService-Daten ein...",new object[] {yCoreConfig.Name});

			// The service settings are fixed: empty machine name, no dependent services,
			// LocalSystem account, and no user name or password.
			yCoreConfig.MachineName = "";
			// The application info is resolved from the definition's ApplicationInfoName, and its
			// Code forms the service and event-source prefixes. Example: Code "X1" yields a
			// service name starting "CSX1" and an event source starting "ESX1".
			ApplicationInfo appInfo = ApplicationInfo.FromName(yModuleDef.ApplicationInfoName);
			yCoreConfig.ServiceName = GetUniqueServiceName("CS" + appInfo.Code);
			yCoreConfig.DependendServiceNames = "";
			yCoreConfig.ServiceAccountType = ServiceAccount.LocalSystem;
			yCoreConfig.ServiceUserName = "";
			yCoreConfig.ServicePassword = "";
			yCoreConfig.ServiceEventSourceName = GetUniqueEventLogSourceName("ES" + appInfo.Code);
			// Client and core-service assembly data come from the first module definition, and the
			// key provider assembly and class come from the first remaining key provider
			// definition.
			yCoreConfig.ClientStartClassAssemblyName = yModuleDef.ClientAssemblyName;
			yCoreConfig.ClientStartClassName = yModuleDef.ClientStartClassName;
			yCoreConfig.StartClassAssemblyName = yModuleDef.CoreServiceAssemblyName;
			yCoreConfig.KeyProviderAssemblyName = yKeyProviderDef.AssemblyName;
			yCoreConfig.KeyProviderClassName = yKeyProviderDef.ClassName;
	

			DebugLog.WriteLine(_logChannel,"Für Core {0} eingetragene Daten:",new object[] {yCoreConfig.Name});
			DebugLog.WriteLine(_logChannel,"ServiceName={0},DependendServiceNames={1},ServiceAccountType={2},ServiceUserName={3},ServicePassWord={4},ServiceEventLogName={5},ServiceEventLogSourceName={6},ClientStartClassAssemblyName={7},ClientStartClassName={8},StartClassAssemblyName={9},KeyProviderAssemblyName={10},KeyProviderClassName{11}",
				new object[] {yCoreConfig.ServiceName,yCoreConfig.DependendServiceNames,yCoreConfig.ServiceAccountType,yCoreConfig.ServiceUserName,yCoreConfig.ServicePassword,yCoreConfig.ServiceEventLogName,yCoreConfig.ServiceEventSourceName,yCoreConfig.ClientStartClassAssemblyName,yCoreConfig.ClientStartClassName,yCoreConfig.StartClassAssemblyName,yCoreConfig.KeyProviderAssemblyName,yCoreConfig.KeyProviderClassName});

			DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: WindowsService-Daten eingetragen.",new object[] {yCoreConfig.Name});

			// An empty ServiceName is what GetUniqueServiceName returns on error; the event source
			// name is rejected when it equals the bare "ES" prefix.
			if(yCoreConfig.ServiceName == string.Empty || yCoreConfig.ServiceEventSourceName == "ES")
			{
				return false;
			}
			return true;
		}

		
		//--------------------------
		// GetUniqueEventLogSourceName
		//
		// liefert einen EventLogSource-Namen
		// anhand des Defaults, der gleich ist, wenn noch nicht in Config vorhanden,
		// ansonsten eine fortlaufende Nummer hinten drangehängt
		//--------------------------
		private string GetUniqueEventLogSourceName(string yDefaultEventLogSourceName)
		{
			// Event source names are checked only against the configured cores'
			// ServiceEventSourceName values in upper case. The Hashtable serves as a set, so its
			// values are null. Example: with "ESX" and "ESX1" configured, "ESX2" is returned.
			string eventLogSourceName = string.Empty;
			try
			{
				Hashtable existingNames = new Hashtable();
				foreach(string coreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
				{
					CoreDynamicConfiguration coreConfig = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(coreName);
					if(coreConfig != null)
					{
						existingNames[coreConfig.ServiceEventSourceName.ToUpper()] = null;
					}
				}
				
				// yDefaultEventLogSourceName gibts es jetzt nicht mehr: Suche einen eindeutigen,
				// dann nehmen wir diesen 
				int n = 0;
				// The loop ends at the first suffix not in the set, and suffix 0 means the bare
				// default name.
				while(true)
				{
					eventLogSourceName = yDefaultEventLogSourceName;
					if(n > 0)
					{
						eventLogSourceName += n.ToString();
					}
					if(!existingNames.ContainsKey(eventLogSourceName.ToUpper()))
						break;
					n++;
				}
			}
			catch(Exception exx)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Ermitteln eines eindeutigen EventLogSource-Namens:\r\n" + new ExceptionInfo(exx));
				// On error the name becomes empty instead of a partly built value.
				eventLogSourceName = string.Empty;
			}
			return eventLogSourceName;
		}

		//--------------------------
		// GetUniqueServiceName
		//
		// liefert einen ServiceNamen
		// anhand des Defaults, der gleich ist, wenn noch nirgens vorhanden,
		// ansonsten eine fortlaufende Nummer hinten drangehängt
		// die Namensexistenz wird auch geprüft in bereits existierenden Services
		//--------------------------
		private string GetUniqueServiceName(string yDefaultServiceName)
		{
			string serviceName = string.Empty;
			try
			{
				// Names are gathered from installed Windows services and from each loadable core
				// configuration's ServiceName, all in upper case, so the result clashes with
				// neither.
				Hashtable existingNames = new Hashtable();

				bool dm = false;
				// dm is the inverse of DaemonMode: installed Windows services are queried only
				// when not in daemon mode. In daemon mode only configured cores are checked.
				if(!_runtimeEnvironment.DaemonMode)
				{
					dm = true;
				}

				if(dm)
				{
					// bestehende Service-Namen holen
					foreach(ServiceController serviceController in ServiceController.GetServices())
					{
						existingNames[serviceController.ServiceName.ToUpper()] = null;
					}
				}
				// bestehende CoreNamen holen
				foreach(string coreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
				{
					CoreDynamicConfiguration coreConfig = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(coreName);
					if(coreConfig != null)
					{
						existingNames[coreConfig.ServiceName.ToUpper()] = null;
					}
				}

				// yDefaultServiceName gibts es jetzt nicht mehr: Suche einen eindeutigen,
				// dann nehmen wir diesen 
				int n = 0;
				// Example: with default "CSX", "CSX" installed and "csx1" configured, the loop
				// tries CSX, then CSX1, and returns "CSX2".
				while(true)
				{
					serviceName = yDefaultServiceName;
					if(n > 0)
					{
						serviceName += n.ToString();
					}
					if(!existingNames.ContainsKey(serviceName.ToUpper()))
						break;
					n++;
				}
			}
			catch(Exception exx)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Ermitteln eines eindeutigen WindowsService-Namens:\r\n" + new ExceptionInfo(exx));
				// The empty name returned here makes FillCoreWindowsServiceData report failure.
				serviceName = string.Empty;
			}
			return serviceName;
		}

		//--------------------------
		// FillCoreRemotingData
		//
		// trägt die für den eigentlichen CoreServie passenden Daten ein
		//--------------------------
		private bool FillCoreRemotingData(CoreDynamicConfiguration yCoreConfig,ModuleDefinitionAttribute yModuleDef,ApplicationInfo yAppInfo)
		{
			DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: Trage Core-Remoting-Daten ein...",new object[] {yCoreConfig.Name});

			// ApplicationName is "APP_" plus the application code, and a single client TCP channel
			// is configured.
			yCoreConfig.ApplicationName = "APP_" + yAppInfo.Code;
			yCoreConfig.ClientTCPChannelCount = 1;

			// The client range starts at the first port after the existing cores' client channels
			// and spans 100 ports. Example: minimum 11101 gives maximum 11201.
			yCoreConfig.ClientSideMinPortNumber = CalculateMinimumClientPortNumber();
			yCoreConfig.ClientSideMaxPortNumber = yCoreConfig.ClientSideMinPortNumber + 100;
		
			DebugLog.WriteLine(_logChannel,"Daten: ApplicationName={0},ClientChannelCount={1},ClientSideMinPortNumber={2},ClientSideMaxPortNumber{3}",new object[] {yCoreConfig.ApplicationName,yCoreConfig.ClientTCPChannelCount,yCoreConfig.ClientSideMinPortNumber,yCoreConfig.ClientSideMaxPortNumber});

			// Clearing first leaves the core with exactly one tcp channel, named after its port,
			// for example "TCP14003".
			yCoreConfig.RemoteChannels.Clear();
			RemoteChannelDynamicConfiguration newChannel = yCoreConfig.RemoteChannels.AddNew();
			int portNr = CalculateServerPortNumber();
			newChannel.ChannelName = "TCP" + portNr.ToString();
			newChannel.ChannelProtokoll = "tcp";
			newChannel.PortNumber = portNr;

			DebugLog.WriteLine(_logChannel,"Daten: Angelegter Channel: ChannelName={0},ChannelProtokoll={1},PortNumber={2}",new object[] {newChannel.ChannelName,newChannel.ChannelProtokoll,newChannel.PortNumber});
			DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: Core-Remoting-Daten eingetragen.",new object[] {yCoreConfig.Name});

			// Success depends only on the computed server port being non-zero.
			if(portNr != 0)
				return true;

			return false;
		}

		//--------------------------
		// FillClientAttributes
		//
		// versucht ClientAttribute aufgrund der ClientStartClass zu füllen
		//--------------------------
		private bool FillClientAttributes(CoreDynamicConfiguration yCoreConfig,ModuleAssemblyAutoConfigDefinition yModuleAssemblyAutoConfigDefinition)
		{
			// Copies the first module assembly's possible client attributes whose
			// ClientStartClassName matches the core's client start class, ignoring case. Names
			// already present in the core are skipped, so a duplicated name is added once. Only an
			// exception makes this return false.
			bool pflichtGefunden = true;

			try
			{
				// ClientAttribute auf zur ClientStartClass gehörende ClientAttribute überprüfen
				string soClientStartClass = yCoreConfig.ClientStartClassName.ToUpper();
				// PossibleClientAttributes is loaded on first access, so the update manager call
				// for the assembly happens here.
				foreach(PossibleClientAttribute possAtt in yModuleAssemblyAutoConfigDefinition.PossibleClientAttributes)
				{
					if(possAtt.ClientStartClassName.ToUpper() == soClientStartClass &&
					  yCoreConfig.PossibleClientAttributes[possAtt.Name] == null)
					{
						CALNETEC.Environment.Data.Configuration.Dynamic.ClientAttribute clientAtt = new CALNETEC.Environment.Data.Configuration.Dynamic.ClientAttribute();
						clientAtt.Name = possAtt.Name;
						clientAtt.DisplayName = possAtt.DisplayName;
						clientAtt.Description = possAtt.Description;
						yCoreConfig.PossibleClientAttributes.Add(clientAtt);
					}
				}
			}
			catch(Exception exx)
			{
				DebugLog.WriteLine(_logChannel,"Fehler beim Ermitteln der betreffenden ClientAttributes:\r\n" + new ExceptionInfo(exx));
				pflichtGefunden = false;
			}
			return pflichtGefunden;
		}

		//--------------------------
		// FillAllCoreModules
		//
		// trägt alle im Core enthaltenen Module ein
		//--------------------------
		private bool FillAllCoreModules(CoreDynamicConfiguration yCoreConfig,CoreAutoConfigDefinition yCoreAutoConfigDef)
		{
			DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: Eintragen von CoreModulen...",new object[] {yCoreConfig.Name});

			// pflichtgefunden starts false, so an empty definition list returns false. It is set
			// true for each assembly and false for each module until that module passes, so the
			// first failing module stops both loops.
			bool pflichtgefunden = false;
			int cnt = 0;
			foreach(ModuleAssemblyAutoConfigDefinition modDefs in yCoreAutoConfigDef.ModuleAssemblyDefinitions)
			{
				pflichtgefunden = true;
				if(modDefs.Useable)
				{
					DebugLog.WriteLine(_logChannel,"Prüfe ModulDefinitionen aus Assembly {0}...",new object[] {modDefs.AssemblyName});
					foreach(ModuleDefinitionAttribute modDef in modDefs.ModuleDefinitions)
					{
						pflichtgefunden = false;

						DebugLog.WriteLine(_logChannel,"Überlege mir Modulname...");
						// cnt counts modules across all assemblies, and instance names follow the
						// same suffix pattern. Example: Code "X" with three modules gives CM_X,
						// CM_X1 and CM_X2, and InstanceX, InstanceX1 and InstanceX2.
						string sollModName = "CM_" + yCoreAutoConfigDef.AppInfo.Code;
						if(cnt > 0)
						{
							sollModName += cnt.ToString();
						}
						DebugLog.WriteLine(_logChannel,"Modulname: " + sollModName);

						DebugLog.WriteLine(_logChannel,"Prüfe ModulDefinitionen für Modul {0}..",new object[] {sollModName});

						// The module is added before it is validated. A failing module stays in
						// yCoreConfig, but the caller then discards the whole configuration.
						CoreModuleConfiguration newConfigModul = yCoreConfig.CoreModules.AddNewModuleConfig(sollModName);

						newConfigModul.InstanzName = "Instance" + yCoreAutoConfigDef.AppInfo.Code;
						if(cnt > 0)
						{
							newConfigModul.InstanzName += cnt.ToString();
						}
						DebugLog.WriteLine(_logChannel,"Modul {0}: InstanzName={1}",new object[] {sollModName,newConfigModul.InstanzName});

						newConfigModul.StartClassAssemblyName = modDefs.AssemblyName;
						newConfigModul.StartClassName = modDef.ModuleClassName;
						DebugLog.WriteLine(_logChannel,"Modul {0}: StartClassAssemblyName={1}",new object[] {sollModName,newConfigModul.StartClassAssemblyName});
						DebugLog.WriteLine(_logChannel,"Modul {0}: StartClassName={1}",new object[] {sollModName,newConfigModul.StartClassName});

						DebugLog.WriteLine(_logChannel,"Modul {0}: Prüfe Aliase..",new object[] {sollModName});

						// DbMappings müssen für MainDbMapping IMMER eingetragen werden !
							foreach(String alias in modDef.DBAliasNamen)
							{
								// Anhand des alias einen DbUniqueName (Pool-Name) generieren:
								string dbUniqueName = "DBUN_" + alias;
								
								// sicherstellen, daß dieser DbUniqueName angelegt wird, sofern noch nicht vorhanden.
								// dabei wird von dem Datenbankserver der MainDb genommen
								// und der alte Datenbankname mit dem Datenbanknamen mit "Net" am Ende weitergenutzt (50S36Net)
								EnsureDbUniqueName(dbUniqueName,alias + "Net");

								// Dieses bei den Modul-DbMappings noch
								// tatsächlich eintragen
                                bool mainDbWithInitData = false;
                                // The init-data flag is set when the alias starts with any
                                // DBAliasNamenFixData entry, ignoring case. Example: alias
                                // "MAINDB2" with entry "MAINDB" sets it, but entry "DB" does not
                                // match.
                                foreach (string mainDbWithInitDataAlias in modDef.DBAliasNamenFixData)
								{
									if(alias.ToUpper().StartsWith(mainDbWithInitDataAlias.ToUpper()))
									{
										mainDbWithInitData = true;
										break;
									}
								}
								newConfigModul.DbMapping.SetNewAliasDBUniqueMapping(alias,dbUniqueName,mainDbWithInitData);
								DebugLog.WriteLine(_logChannel,"Modul {0}: Zuweisung: Alias {1} -> DBUniqueName {2}",new object[] {sollModName,alias,dbUniqueName});
							}
							DebugLog.WriteLine(_logChannel,"Modul {0}: Aliase geprüft, Anzahl: {1}",new object[] {sollModName,modDef.DBAliasNamen.Length});
						
						// A module passes when both start-class fields are non-empty and its
						// instance name is more than "Instance". The instance name can equal
						// "Instance" only for the first module when the application code adds
						// nothing.
						if(newConfigModul.StartClassAssemblyName != string.Empty &&
						   newConfigModul.StartClassName != string.Empty &&
						   newConfigModul.InstanzName != "Instance")
						{ // alles OK für das Modul
							pflichtgefunden = true;
						}
						// cnt grows for every processed module, whether or not it passed.
						cnt++;

						DebugLog.WriteLine(_logChannel,"ModulDefinitionen für Modul {0} eingetragen.",new object[] {sollModName});

						if(!pflichtgefunden)
							break;
					}
				}
				if(!pflichtgefunden)
					break;
			}
			
			// fertig
			if(pflichtgefunden)
			{
				DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: {1} CoreModule eingetragen.",new object[] {yCoreConfig.Name,yCoreConfig.CoreModules.Count});
			}
			else
			{
				DebugLog.WriteLine(_logChannel,"AutoConfig-Erstellung für Core {0}: Es konnten keine CoreModule (zumindest nicht erfolgreich) eingetragen werden.",new object[] {yCoreConfig.Name});
			}
			return pflichtgefunden;
		}

		//---------------------
		// EnsureDbUniqueName
		//
		// trägt die DbUniqueName in die zentralen Konfigurationsdaten von
		// CoreAdmin ein, sofern noch nicht vorhanden.
		//
		// Als Datenquelle für den Servernamen wird der MainDB-Servername genommen.
		//---------------------
		private void EnsureDbUniqueName(string yDbUniqueName,string yRealDbName)
		{
			// Looks up the pool name among DataBaseUniqueNames, ignoring case. If it is missing,
			// the name is created from the main database's connection data with only the database
			// name replaced. Example: alias "ABC" creates "DBUN_ABC" pointing at database "ABCNet"
			// on the main DB server.
			DebugLog.WriteLine(_logChannel,"Prüfe DBUniqueName {0}...",new object[] {yDbUniqueName});
			
			// Prüfen, ob DbUniqueName vorhanden.
			bool gefunden = false;
			string[] dbs = _runtimeEnvironment.CoreAdminDynamicConfiguration.DbConnectionInfos.DataBaseUniqueNames;
			foreach(string dbUniqueName in dbs)
			{
				if(dbUniqueName.ToUpper() == yDbUniqueName.ToUpper())
				{
					gefunden = true;
					break;
				}
			}

			if(!gefunden)
			{ // Den anzulegenden Datenbank-Zugriff definieren
				DebugLog.WriteLine(_logChannel,"DBUniqueName {0} ist nicht vorhanden, wird daher angelegt...",new object[] {yDbUniqueName});
				// CommitChange sits in finally, so the change opened by BeginChange is closed even
				// when reading or storing connection data throws; the exception still reaches
				// CreateAutomaticCoreConfig.
				_runtimeEnvironment.CoreAdminDynamicConfiguration.BeginChange();
				try
				{
					SqlServerConnectionData csd = _runtimeEnvironment.DbConnectionManager.GetDBConnectionData(_runtimeEnvironment.DbConnectionManager.MainDbName);
					DebugLog.WriteLine(_logChannel,"Zugangsdaten MainDB geholt: CS={0}",new object[] {csd});
					SqlServerConnectionData realCsd = new SqlServerConnectionData();
					// The new connection data receives the main DB settings through Import, and
					// only its Database is then replaced.
					realCsd.Import(csd);
					realCsd.Database = yRealDbName;
					_runtimeEnvironment.CoreAdminDynamicConfiguration.DbConnectionInfos.SetDBConnectionData(yDbUniqueName,realCsd);
					DebugLog.WriteLine(_logChannel,"DBUniqueName {0} wurde angelegt mit CS={1}",new object[] {yDbUniqueName,realCsd});
				}
				finally
				{
					_runtimeEnvironment.CoreAdminDynamicConfiguration.CommitChange();
				}
			}
			else
			{
				DebugLog.WriteLine(_logChannel,"DBUniqueName {0} ist vorhanden.",new object[] {yDbUniqueName});
			}
		}

		
		//--------------
		// CalculateServerPortNumber
		//
		// ermittelt frei Port für Server-Remoting
		//--------------
		private int CalculateServerPortNumber()
		{
			DebugLog.WriteLine(_logChannel,"Ermittle freie ServerPort-Number...");
			// Starts at 14000 and moves past every remote channel port of each loadable core that
			// is at or above the current candidate. Because the candidate only grows, the result
			// is one above the highest such port, or 14000 when none reaches it. Example: ports
			// 14000 then 14002 give 14001, then 14003.
			int portNr = 14000;
			foreach(string coreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
			{
				DebugLog.WriteLine(_logChannel,"Ermittle freie ServerPort-Number: Lade CoreConfig {0}...",new object[] {coreName});
				CoreDynamicConfiguration coreConfig = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(coreName);
				if(coreConfig != null)
				{
					foreach(RemoteChannelDynamicConfiguration chdc in coreConfig.RemoteChannels)
					{
						DebugLog.WriteLine(_logChannel,"Ermittle freie ServerPort-Number: Core {0}: verwendet Channel-Port {1}",new object[] {coreName,chdc.PortNumber});
						if(chdc.PortNumber >= portNr)
						{
							DebugLog.WriteLine(_logChannel,"Ermittle freie ServerPort-Number: Core {0}: Channel-Port {1} bereits used, daher {2}",new object[] {coreName,chdc.PortNumber,portNr});
							portNr = chdc.PortNumber+1;
						}
					}
				}
			}
			DebugLog.WriteLine(_logChannel,"Ermittelte ServerPort-Number: {0}",new object[] {portNr});
			return portNr;
		}

		//--------------
		// CalculateMinimumClientPortNumber
		//
		// ermittelt freie Ports für Client-Remoting
		//--------------
		private int CalculateMinimumClientPortNumber()
		{
			DebugLog.WriteLine(_logChannel,"Ermittle Client-Min-PortNumber...");
			// Starts at 11100. Each core whose last client port (ClientSideMinPortNumber +
			// ClientTCPChannelCount - 1) reaches the candidate moves it to the port after that
			// core's channels. Example: a core at 11100 with one channel gives 11101, then a core
			// at 11101 with two channels gives 11103.
			int portNr = 11100;
			foreach(string coreName in _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
			{
				DebugLog.WriteLine(_logChannel,"Ermittle Client-Min-PortNumber: Lade CoreConfig {0}...",new object[] {coreName});
				CoreDynamicConfiguration coreConfig = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(coreName);
				if(coreConfig != null)
				{
					DebugLog.WriteLine(_logChannel,"Ermittle Client-Min-PortNumber: Core {0} benutzt Client-Ports ab {1}",new object[] {coreName,coreConfig.ClientSideMinPortNumber});
					if(coreConfig.ClientSideMinPortNumber + coreConfig.ClientTCPChannelCount-1 >= portNr)
					{
						portNr = coreConfig.ClientSideMinPortNumber + coreConfig.ClientTCPChannelCount;
						DebugLog.WriteLine(_logChannel,"Ermittle Client-Min-PortNumber: Daher nun ab {0}.",new object[] {portNr});
					}
				}
			}
			DebugLog.WriteLine(_logChannel,"Ermittelte Client-Min-PortNumber: {0}",new object[] {portNr});
			return portNr;
		}

		#endregion

		#region Ermittlungshelfer
		/// <summary>
		/// Wraps the update manager lookups for assemblies in the update path. Module and key
		/// provider definitions are filtered to the given application by ApplicationInfoName,
		/// ignoring case. Lookup errors are logged and the matches found so far are returned.
		/// </summary>
		private class AssemblyDefinitionGetter
		{
			private CAServiceRunTimeEnvironment _runtimeEnvironment;

			public AssemblyDefinitionGetter(CAServiceRunTimeEnvironment yRuntimeEnvironment)
			{
				_runtimeEnvironment = yRuntimeEnvironment;
			}

			// Assemblies im UpdatePath
			public string[] GetAssemblyNames()
			{
				// These names are the candidates that CheckAllAssemblies scans, in the order the
				// update manager gives them.
				return _runtimeEnvironment.UpdateManager.AssemblyNames;
			}

			// soweit für aktuelle Application relevant
			public ModuleDefinitionAttribute[] GetModDefsOfAssembly(string yAssemblyShortName,ApplicationInfo yApplicationInfo)
			{
				ArrayList temp = new ArrayList();
				try
				{
					// Example: with definitions for "App" and "Other" and an application named
					// "APP", only the "App" definition is kept.
					ModuleDefinitionAttribute[] moduleDefinitions = _runtimeEnvironment.UpdateManager.GetModuleDefinitionsInAssembly(yAssemblyShortName);
					foreach(ModuleDefinitionAttribute modDef in moduleDefinitions)
					{
						if(modDef.ApplicationInfoName.ToUpper() == yApplicationInfo.Name.ToUpper())
						{
							temp.Add(modDef);
						}
					}
				}
				catch(Exception exx)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Einlesen der Moduldefinitionen für Assembly {0}:\r\n{1}",new object[] {yAssemblyShortName,new ExceptionInfo(exx)});
				}

				ModuleDefinitionAttribute[] retValue = new ModuleDefinitionAttribute[0];
				if(temp.Count > 0)
				{
					retValue = new ModuleDefinitionAttribute[temp.Count];
					temp.CopyTo(retValue);
				}
				return retValue;
			}


			// soweit für aktuelle Application relevant
			public KeyProviderDefinitionAttribute[] GetKeyProDefsOfAssembly(string yAssemblyShortName,ApplicationInfo yApplicationInfo)
			{
				ArrayList temp = new ArrayList();
				try
				{
					KeyProviderDefinitionAttribute[] keyProvDefs = _runtimeEnvironment.UpdateManager.GetKeyProvideDefinitions(yAssemblyShortName);
					foreach(KeyProviderDefinitionAttribute keyProvDef in keyProvDefs)
					{
						if(keyProvDef.ApplicationInfoName.ToUpper() == yApplicationInfo.Name.ToUpper())
						{
							temp.Add(keyProvDef);
						}
					}
				}
				catch(Exception exx)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Einlesen der Moduldefinitionen für Assembly {0}:\r\n{1}",new object[] {yAssemblyShortName,new ExceptionInfo(exx)});
				}

				KeyProviderDefinitionAttribute[] retValue = new KeyProviderDefinitionAttribute[0];
				if(temp.Count > 0)
				{
					retValue = new KeyProviderDefinitionAttribute[temp.Count];
					temp.CopyTo(retValue);
				}
				return retValue;
			}

			// mögliche ClientAttributes aus jeweiliger ClientStartClass 
			public PossibleClientAttribute[] GetPossibleClientAttributes(string yAssemblyShortName)
			{
				// ClientAttributes sind unabhängig von Applikation
				PossibleClientAttribute[] retValue = null;
				try
				{
					// Client attributes are not filtered by application; on error an empty array
					// replaces the result.
					retValue = _runtimeEnvironment.UpdateManager.GetPossibleClientAttributesInAssembly(yAssemblyShortName);
				}
				catch(Exception exx)
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Einlesen der ClientAttribute für Assembly {0}:\r\n{1}",new object[] {yAssemblyShortName,new ExceptionInfo(exx)});
					retValue = new PossibleClientAttribute[0];
				}
				return retValue;
			}

		}

		//######################################################

		private class CoreAutoConfigDefinition
		{
			#region private Member
			/// <summary>
			/// Holds only usable ModuleAssemblyAutoConfigDefinition entries, in update-path order;
			/// the first entry drives the core-level data.
			/// </summary>
			private ArrayList _moduleAssemblyDefs = null; // darin drin: ModuleAssemblyAutoConfigDefinition
			/// <summary>
			/// Key provider definitions for the application, reduced after loading to those whose
			/// assembly also holds usable module definitions.
			/// </summary>
			private ArrayList _keyProviderDefs = null;
			private AssemblyDefinitionGetter _defGetter = null;
			private ApplicationInfo _appInfo;
			#endregion
			
			#region ctor
			//---------------------------
			// ctor
			//---------------------------
			public CoreAutoConfigDefinition(ApplicationInfo yApplicationInfo,AssemblyDefinitionGetter yDefinitionGetter)
			{
				// All loading happens in the constructor, so an instance reflects the assemblies
				// at creation time and is not refreshed later.
				DebugLog.WriteLine(_logChannel,"Lade Core-AutoConfig-Definitionen für Application {0}...",new object[] {yApplicationInfo});
				_appInfo = yApplicationInfo;
				_defGetter = yDefinitionGetter;
				CheckAllAssemblies();
				DebugLog.WriteLine(_logChannel,"Core-AutoConfig-Definitionen für Application {0} geladen.",new object[] {yApplicationInfo});
			}
			#endregion

			#region public methods

			//------------------
			// ModuleAssemblyDefinitions
			//
			// Liste alle AssyNamen von ModuleDefs raus
			//------------------
			public ModuleAssemblyAutoConfigDefinition[] ModuleAssemblyDefinitions
			{
				get
				{
					// ergibt Liste der betreffenden verwendeten AssyNames
					ModuleAssemblyAutoConfigDefinition[] retValue = new ModuleAssemblyAutoConfigDefinition[0];
					// A new array copy is built on every access; FirstModuleDefinition and
					// FirstModule read it twice per call.
					if(_moduleAssemblyDefs.Count > 0)
					{
						retValue = new ModuleAssemblyAutoConfigDefinition[_moduleAssemblyDefs.Count];
						_moduleAssemblyDefs.CopyTo(retValue);
					}
					return retValue;
				}
			}
			
			//------------------
			// FirstModuleDefinition
			//
			// Die erste ModuleDef liefern oder null
			//------------------
			public ModuleDefinitionAttribute FirstModuleDefinition
			{
				get
				{
					// The first module definition comes from the first usable assembly only.
					if(ModuleAssemblyDefinitions.Length > 0)
					{
						return ModuleAssemblyDefinitions[0].FirstModuleDefinition;
					}
					return null;
				}
			}
			
			//------------------
			// FirstModule
			//
			// Das erste Modul liefern oder null
			//------------------
			public ModuleAssemblyAutoConfigDefinition FirstModule
			{
				get
				{
					if(ModuleAssemblyDefinitions.Length > 0)
					{
						return ModuleAssemblyDefinitions[0];
					}
					return null;
				}
			}

			//------------------
			// KeyProviderDefinition
			//
			// Die erste KeyProDef liefern oder null
			//------------------
			public KeyProviderDefinitionAttribute KeyProviderDefinition
			{
				get
				{
					if(_keyProviderDefs.Count > 0)
					{
						return (KeyProviderDefinitionAttribute)_keyProviderDefs[0];
					}
					return null;
				}
			}

			//------------------
			// Usable
			//
			//------------------
			public bool Usable
			{
				get
				{
					// Both a module definition and a key provider are required, and
					// CreateAutomaticCoreConfig relies on this before dereferencing either.
					if(FirstModuleDefinition != null && KeyProviderDefinition != null)
					{
						return true;
					}
					return false;
				}
			}

			//------------------
			// AppInfo
			//
			//------------------
			public ApplicationInfo AppInfo
			{
				get
				{
					return _appInfo;
				}
			}

			#endregion

			#region Check Methoden
			//------------------
			// CheckAllAssemblies
			//
			// trägt mögliche ModulDefs in Liste ein
			//------------------
			private void CheckAllAssemblies()
			{
				string[] assyNames = _defGetter.GetAssemblyNames();
				DebugLog.WriteLine(_logChannel,"Namen aller AssemblyNames ermittelt: {0}",new object[] {CommaSeparated.GetList(assyNames)});

				_moduleAssemblyDefs = new ArrayList();
				_keyProviderDefs = new ArrayList();
				// soCoreName carries the DefaultCoreName of the first usable assembly into later
				// assemblies, so all collected modules share one core name. Example: if the first
				// usable assembly targets "Core", a later assembly's definitions for "Other" are
				// dropped.
				string soCoreName = string.Empty;
				foreach(string assyName in assyNames)
				{
					// Moduldefinitionen
					ModuleAssemblyAutoConfigDefinition modDef = new ModuleAssemblyAutoConfigDefinition(assyName, _appInfo,_defGetter,soCoreName);
					if(modDef.Useable)
					{
						_moduleAssemblyDefs.Add(modDef);
						if(soCoreName == string.Empty)
						{
							soCoreName = modDef.FirstModuleDefinition.DefaultCoreName;
						}
					}
					else
					{
						DebugLog.WriteLine(_logChannel,"Keine brauchbaren ModulDefinitionen in Assembly {0}.",new object[] {assyName});
					}

					// KeyProviderDefinitionen
					KeyProviderDefinitionAttribute[] keyProviderDefs = _defGetter.GetKeyProDefsOfAssembly(assyName,_appInfo);
					_keyProviderDefs.AddRange(keyProviderDefs);
					DebugLog.WriteLine(_logChannel,"Assembly {0}:{1} KeyProviderDefinitionen.",new object[] {assyName,keyProviderDefs.Length});
				}

				// nun jene KeyProvider aussortieren, die nicht in ModulAssembly gefunden werden
				for(int n=0;n<_keyProviderDefs.Count;n++)
				{
					KeyProviderDefinitionAttribute keyProviderDef = (KeyProviderDefinitionAttribute)_keyProviderDefs[n];
					if(!IsModulAssembly(keyProviderDef.AssemblyName))
					{
						// Decrementing n after RemoveAt re-examines the element that shifted into
						// position n; without it, the element after each removed one would be
						// skipped.
						_keyProviderDefs.RemoveAt(n);
						n--;
					}
				}
				DebugLog.WriteLine(_logChannel,"Davon brauchbare KeyProviderDefinitionen: {0}",new object[] {_keyProviderDefs.Count});
			}

			//---------------
			// IsModulAssembly
			//
			//---------------
			private bool IsModulAssembly(string yAssemblyShortname)
			{
				bool retVal = false;
				// Compares against the assembly names of the usable module definitions, ignoring
				// case.
				foreach(ModuleAssemblyAutoConfigDefinition modDef in _moduleAssemblyDefs)
				{
					if(modDef.AssemblyName.ToUpper() == yAssemblyShortname.ToUpper())
					{
						retVal = true;
						break;
					}
				}
				return retVal;
			}

			#endregion
		}
		//######################################################

		private class ModuleAssemblyAutoConfigDefinition
		{
			#region Memberns
			/// <summary>
			/// This assembly's definitions for the application that share the target core name;
			/// filled by LoadModDefs.
			/// </summary>
			private ArrayList _moduleDefs = null;
			private AssemblyDefinitionGetter _defGetter = null;
			private string _assemblyName = string.Empty;
			private ApplicationInfo _appInfo;
			/// <summary>
			/// Cached on first read of PossibleClientAttributes; null means not loaded yet.
			/// </summary>
			private PossibleClientAttribute[] _possibleClientAttributes;
			#endregion

			#region ctor
			//---------------------------
			// ctor
			//---------------------------
			public ModuleAssemblyAutoConfigDefinition(string yAssemblyName,ApplicationInfo yApplicationInfo,AssemblyDefinitionGetter yDefinitionGetter, string ySollCoreName)
			{
				_assemblyName = yAssemblyName;
				_appInfo = yApplicationInfo;
				_defGetter = yDefinitionGetter;
				LoadModDefs(ySollCoreName);
			}
			#endregion

			#region Properties

			//------------------
			// FirstModuleDefinition
			//
			// Die erste ModuleDef liefern oder null
			//------------------
			public ModuleDefinitionAttribute FirstModuleDefinition
			{
				get
				{
					if(ModuleDefinitions.Length > 0)
					{
						return ModuleDefinitions[0];
					}
					return null;
				}
			}

			//------------------
			// PossibleClientAttributes
			//
			//------------------
			public PossibleClientAttribute[] PossibleClientAttributes
			{
				get
				{
					if(_possibleClientAttributes == null)
					{
						_possibleClientAttributes = _defGetter.GetPossibleClientAttributes(_assemblyName);
					}
					return _possibleClientAttributes;
				}
			}
			//------------------
			// ModuleDefinitions
			//
			// Liste alle für diesen Assemblynamen gefundenen ModulDefs raus
			//------------------
			public ModuleDefinitionAttribute[] ModuleDefinitions
			{
				get
				{
					ModuleDefinitionAttribute[] retValue = new ModuleDefinitionAttribute[0];
					if(_moduleDefs.Count > 0)
					{
						retValue = new ModuleDefinitionAttribute[_moduleDefs.Count];
						_moduleDefs.CopyTo(retValue);
					}
					return retValue;
				}
			}

			//------------------
			// Useable
			//
			//------------------
			public bool Useable
			{
				get
				{
					// An assembly is usable when at least one definition survived both the
					// application filter and the core-name filter.
					if(ModuleDefinitions.Length > 0)
					{
						return true;
					}
					return false;
				}
			}
			#endregion

			#region Ermittlungshelfer
			private void LoadModDefs(string ySollCoreName)
			{
				// The target core name is ySollCoreName or, when that is empty, the first
				// definition's DefaultCoreName; only definitions with that name, ignoring case,
				// are kept. A definition with an empty DefaultCoreName is kept without fixing the
				// target, so the next definition sets it.
				ModuleDefinitionAttribute[] moduleDefinitions = _defGetter.GetModDefsOfAssembly(_assemblyName, _appInfo);
				_moduleDefs = new ArrayList();
				string soCoreName = ySollCoreName;
				foreach(ModuleDefinitionAttribute modDef in moduleDefinitions)
				{
					if(soCoreName == string.Empty)
					{
						// noch kein CoreName vorher gegeben
						soCoreName = modDef.DefaultCoreName;
					}
					if(modDef.DefaultCoreName.ToUpper() == soCoreName.ToUpper())
					{
						// ok, soll-konform
						_moduleDefs.Add(modDef);
					}
				}
				DebugLog.WriteLine(_logChannel,"Assembly {0}:{1} Moduldefinitionen, davon {2} für AppInfo {3}.",new object[] {_assemblyName,moduleDefinitions.Length,_moduleDefs.Count,_appInfo});
			}
			#endregion

			#region public
			public string AssemblyName
			{
				get
				{
					return _assemblyName;
				}
			}
			public ApplicationInfo AppInfo
			{
				get
				{
					return _appInfo;
				}
			}
			#endregion
		}
		#endregion

		#region Member
		/// <summary>
		/// This static channel is shared by the outer class and its nested classes, which all write
		/// their log lines through it.
		/// </summary>
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("CoreAutoConfigManager");
		private CAServiceRunTimeEnvironment _runtimeEnvironment = null;
		/// <summary>
		/// Created in the constructor and handed to every CoreAutoConfigDefinition, so all
		/// definition lookups go through one getter.
		/// </summary>
		private AssemblyDefinitionGetter _definitionGetter = null;
		#endregion
	}
}
