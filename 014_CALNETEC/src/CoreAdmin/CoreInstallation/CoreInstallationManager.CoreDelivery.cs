/*
 * Prepares a core for delivery and installation on its target machine. It works out the core's
 * running directory, either local or reached over a UNC share, and decides which pool assemblies
 * and companion files must be copied there. It writes the core's static .exe.config with the
 * CoreAdmin URLs and runtime settings, and runs key-provider code in a separate AppDomain to fetch
 * the core's public key or extra config entries. It also creates the CoreServiceInstaller, either
 * directly or in a child AppDomain. All of this reads the shared _runtimeEnvironment, and
 * dependency resolution goes through _poolAssemblyInfoManagerProvider. WriteStaticConfigBesideCore
 * and CheckCoreAssemblies both rely on GetCoreRunningDirectory to choose the same target folder.
 */
using System;

using System.Collections;
using System.Configuration.Install;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.IO;
using System.Net;

using CALNETEC.Common.Net;
using static CALNETEC.Common.Crypt;
using CALNETEC.Common.WindowsService;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.UpdatePackages;

using CALNETEC.Infos;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Update;
using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;

using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.FileDelivery;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	public partial class CoreInstallationManager : MarshalByRefObject, 
            IWatchDogInstallerProvider,
            ICorePlugInManager,
            IGCCProvider,
            IAdminPoolAssemblyInfoManagerProvider,
            ICoreInstallationManager,
            ISponsor
	{
		#region CreateServiceInstaller
		/// <summary>
		/// Returns a CoreServiceInstaller for the given assembly and core machine. It is created in
		/// a child AppDomain when yUseOtherAppDomain is set, and in this AppDomain otherwise; the
		/// child-domain path returns null when creation fails or yields another type.
		/// </summary>
		private CoreServiceInstaller CreateServiceInstaller(string yCoreName, 
			string yAssemblyFileName, 
			bool yUseOtherAppDomain,
			bool yTryCasPol,
            CoreDynamicConfiguration yCoreConfig)
		{
			CoreServiceInstaller tCoreServiceInstaller = null;

			bool tUseOtherAppDomain = yUseOtherAppDomain;
			IsCoreMachineLocalMachine(yCoreConfig.MachineName);

			if (tUseOtherAppDomain)
			{
				// Abfangen eventueller AccessFehler
				string tAssemblyName = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
				// The installer is created by full type name from the assembly that called this
				// method, so the type must be loadable in the new domain under that assembly name.
				string tClassName = typeof(CoreServiceInstaller).FullName;
				object tObj = null;
				try
				{
					// The new domain is kept in the _otherAppDomain field and is not unloaded
					// here, so the returned proxy stays usable after this method returns.
					_otherAppDomain = AppDomain.CreateDomain("ServiceInstaller");
					// Constructor arguments passed to the installer in the child domain: assembly
					// file, core machine name and the current logging flag.
					Object[] tArgs = {yAssemblyFileName, yCoreConfig.MachineName, DebugLog.DoLogging};
					ObjectHandle tOH = 
						_otherAppDomain.CreateInstance(tAssemblyName, 
						tClassName, 
						true, 
						System.Reflection.BindingFlags.CreateInstance, 
						null, 
						tArgs, 
						null, 
						new System.Object[] {});

					// Unwrap yields a remoting proxy to the object living in the child domain, not
					// a local copy.
					tObj = tOH.Unwrap();
				}
				catch (Exception ex)
				{
					// On a security exception with yTryCasPol set, security policies are installed
					// for the assembly file and the event-log error is skipped. No second
					// instantiation happens here, so tObj stays null and the method still returns
					// null.
					bool tExceptionRetry = false;
					if (yTryCasPol == true && CoreServiceInstaller.ExceptionIsOrHasSecurityException(ex))
					{
						tExceptionRetry = true;

						DebugLog.WriteLine(_logChannelCoreInstallation, "Anscheinend Sicherheitsproblem beim Instanzieren des AssemblyInstallers auf Remote-Machine, versuche Installation geeigneter SecurityPolicies...");

						// versuchen die Policies zu installieren
						CoreServiceInstaller.InstallSecurityPolicy(yAssemblyFileName);

						DebugLog.WriteLine(_logChannelCoreInstallation, "versuche neuerliche Installation...");
					}

					if (!tExceptionRetry)
					{
						// Any other failure, or a security failure without yTryCasPol, is logged
						// to both the debug log and the Windows event log.
						ExceptionInfo tExceptionInfo = new ExceptionInfo(ex);
						DebugLog.WriteLine(_logChannelCoreInstallation, "Konnte den CoreServiceInstaller für Core " + yCoreName + " nicht instanzieren:\r\n" + tExceptionInfo);
						_eventLog.WriteError("Das Service für Core " + yCoreName + " konnte nicht installiert werden, weil der CoreServiceInstaller nicht instanziert werden konnte:\r\n" + tExceptionInfo);
					}
				} // Instanzieren eventueller AccessFehler
				// The type check guards against an unwrapped object of an unexpected type; only a
				// real CoreServiceInstaller is returned.
				if (tObj is CoreServiceInstaller)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "CoreServiceinstaller erfolgreich instanziert.");
					tCoreServiceInstaller = (CoreServiceInstaller)tObj;
				}
				else if (tObj != null)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Erwarteter CoreServiceInstaller war vom Typ {0}", tObj.GetType().FullName);
				}
				else
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Erwarteter CoreServiceInstaller war NULL!!!");
				}
			}
			else
			{
				// Same-domain path: constructed directly with the same three arguments used for
				// the child-domain case.
				tCoreServiceInstaller = new CoreServiceInstaller(yAssemblyFileName, yCoreConfig.MachineName, DebugLog.DoLogging);
			}

			return tCoreServiceInstaller;
		}
		#endregion

		#region WriteStaticConfigBesideCore
		/// <summary>
		/// Builds the CoreAdmin URL lists and processor count into yCoreConfig, then saves its
		/// static configuration as &lt;StartClassAssembly&gt;.exe.config in the core's running
		/// directory. Any exception is logged and swallowed, so callers get no failure signal.
		/// </summary>
		private void WriteStaticConfigBesideCore(
			CoreDynamicConfiguration yCoreConfig)
		{
			try
			{
				if (yCoreConfig != null)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Erstelle statische Config des Cores " + yCoreConfig.Name);

					StringBuilder tBindTosBuilder = new StringBuilder();
					StringBuilder tInfoBindTosBuilder = new StringBuilder();

					// Whether the core runs on this machine drives both the host name ("localhost"
					// for a local core) and whether loopback-bound channels are listed.
					bool tIsCoreMachineLocal = IsCoreMachineLocalMachine(yCoreConfig.MachineName);

					bool tFirstRemoteChannel = true;
					foreach (RemoteChannelDynamicConfiguration tRemoteChannelConfig in _runtimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels)
					{
						StringWriter tWriter = new StringWriter();
						// The channel's BindTo setting is turned into a concrete IP address; Any
						// or IPv6Any means the channel is not bound to one address.
						IPAddress tBindToIPAddress = RemotingUtilities.CalculateLocalIPAddressFromBindToSyntax(tRemoteChannelConfig.BindTo, tWriter, false);
						DebugLog.WriteLine(tWriter.ToString());

						// Host-name precedence: DNS name, then "localhost" for a local core.
						// Without UseHostNames it becomes CoreAdminHostSpecification, or the
						// formatted bind address if one is set. A non-empty CoreAdminHostSpec
						// overrides all of these.
						string tHostName = _runtimeEnvironment.DnsHostName;
						if (tIsCoreMachineLocal)
						{
							tHostName = "localhost";
						}
						if (!_runtimeEnvironment.StaticConfiguration.UseHostNames)
						{
							tHostName = _runtimeEnvironment.CoreAdminHostSpecification;
							if (tBindToIPAddress != IPAddress.Any && tBindToIPAddress != IPAddress.IPv6Any)
							{
								tHostName = IPAddressHelper.FormatIPAddress(tBindToIPAddress);
							}
						}

						bool tWriteBindTo = true;
						// A channel bound only to a loopback address cannot be reached from a
						// remote core, so it is left out of that core's URL lists.
						if (!tIsCoreMachineLocal && tBindToIPAddress != IPAddress.Any && tBindToIPAddress != IPAddress.IPv6Any && IPAddress.IsLoopback(tBindToIPAddress))
						{
							tWriteBindTo = false;
						}

						if (_runtimeEnvironment.StaticConfiguration.CoreAdminHostSpec != string.Empty)
						{
							tHostName = _runtimeEnvironment.StaticConfiguration.CoreAdminHostSpec;
						}

						string tBindTo = tRemoteChannelConfig.ChannelProtokoll + "://" + tHostName + ":" + tRemoteChannelConfig.PortNumber.ToString() + "/" + _runtimeEnvironment.CoreAdminDynamicConfiguration.ApplicationName + "/";

						if (tWriteBindTo)
						{
							// tFirstRemoteChannel only turns false after a channel is actually
							// written, so skipped loopback channels never cause a leading comma.
							if (!tFirstRemoteChannel)
							{
								tBindTosBuilder.Append(",");
								tInfoBindTosBuilder.Append(",");
							}

							// Infoservice
							string tInfoBindTo = tBindTo + _runtimeEnvironment.CoreAdminDynamicConfiguration.RemoteServiceInfoConfig.InstanceName;
							// Login
							string tDataBindTo = tBindTo + _runtimeEnvironment.CoreAdminDynamicConfiguration.LoginConfig.InstanceName;

							tInfoBindTosBuilder.Append(tInfoBindTo);
							tBindTosBuilder.Append(tDataBindTo);

							if (tFirstRemoteChannel) tFirstRemoteChannel = false;
						}
					}

					// CoreAdminUrls und KritischeUrls in Configs mitschicken
					yCoreConfig.SetCoreAdminUrls(tBindTosBuilder.ToString());
					// Both URL strings are comma-separated and in the same channel order, so the
					// nth info URL and the nth login URL belong to the same channel; with no
					// usable channel both are empty.
					yCoreConfig.SetCoreAdminInfoServiceUrls(tInfoBindTosBuilder.ToString());

					#region ApplicationEnabledProcessorCount
					// The core's own count wins when positive, else the global count when
					// positive, else 0. Example: global 4 and core 0 gives 4; global 4 and core 2
					// gives 2.
					int tApplicationEnabledProcessorCount = 0;
					if (_runtimeEnvironment.CoreAdminDynamicConfiguration.GlobalApplicationEnabledProcessorCount > 0)
					{
						tApplicationEnabledProcessorCount = _runtimeEnvironment.CoreAdminDynamicConfiguration.GlobalApplicationEnabledProcessorCount;
					}

					if (yCoreConfig.ApplicationEnabledProcessorCount > 0)
					{
						tApplicationEnabledProcessorCount = yCoreConfig.ApplicationEnabledProcessorCount;
					}

					yCoreConfig.ApplicationEnabledProcessorCount = tApplicationEnabledProcessorCount;
					#endregion

					ExceptionListener tListener = new ExceptionListener("WriteStaticConfigBesideCore");

					string tCoreConfigPath = string.Empty;
					string tLocalCoreRunningDirectory = "";
					// tCoreConfigPath is the UNC path for a remote core, and
					// tLocalCoreRunningDirectory is the path as seen on that machine.
					tCoreConfigPath = GetCoreRunningDirectory(yCoreConfig, out tLocalCoreRunningDirectory);

					// Executable paths are only filled in for a core with a remote machine name:
					// the remote path is the UNC location, the local path is the directory as seen
					// on the core's machine.
					if (GetMachineNameForCoreName(yCoreConfig) != "")
					{
						yCoreConfig.RemoteExecutablePath = Path.Combine(tCoreConfigPath, GetCoreStartClassAssemblyName(yCoreConfig) + ".EXE");
						yCoreConfig.LocalExecutablePath = Path.Combine(tLocalCoreRunningDirectory, GetCoreStartClassAssemblyName(yCoreConfig) + ".EXE");
					}

					// The config is named after the start assembly with ".exe.config", so it sits
					// beside the executable built from the same name.
					tCoreConfigPath = Path.Combine(tCoreConfigPath, GetCoreStartClassAssemblyName(yCoreConfig) + ".exe.config");

					CoreStaticConfiguration tStaticConfig = yCoreConfig.CoreStaticConfiguration;

					// Runtime settings are copied into the static config before saving; a
					// non-blank per-core JLogging directory overrides the global one.
					tStaticConfig.RemotingEncryptionLevel = _runtimeEnvironment.RemotingEncryptionLevel;

					tStaticConfig.UseJLogging = _runtimeEnvironment.UseJLogging;
					tStaticConfig.JLoggingDirectory = _runtimeEnvironment.JLoggingDirectory;
					if (!StringHelpers.IsNullOrEmptyTrimmed(yCoreConfig.CustomJLoggingDirectory))
					{
						tStaticConfig.JLoggingDirectory = yCoreConfig.CustomJLoggingDirectory;
					}

					tStaticConfig.LogsEnabled = _runtimeEnvironment.StaticConfiguration.ServerLogsEnabled;
					// The watchdog daemon starts the CoreAdmin again from the CoreAdmin's own folder.
					tStaticConfig.SetAdditionalAppSetting("CoreAdminBinPath", _runtimeEnvironment.Directories.CoreAdminServiceExeDirectory);

					if (tStaticConfig != null)
					{
						try
						{
							DebugLog.WriteLine(_logChannelCoreInstallation, "Schreibe Config des Cores " + yCoreConfig.Name + ": ");
							// The static config is saved first, because
							// WriteCoreAdditionalSpecialConfigSettings loads and edits the file at
							// that same path.
							tStaticConfig.Save(tCoreConfigPath);
							this.WriteCoreAdditionalSpecialConfigSettings(yCoreConfig, tCoreConfigPath);
						}
						catch (Exception ex)
						{
							// A save failure is only logged, and the job queue is not marked as
							// failed for it.
							DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Schreiben der Config des Cores " + yCoreConfig.Name + ": " + ex.Message);
						}
					}
					else
					{
						DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler während Extrahieren der statischen Config für Core aus Dynamischer Config: Keine statische Config bekommen (null)");

						// The job queue marks this core name as failed only in the
						// no-static-config branch.
						_jobQueue.SetCoreNameError(yCoreConfig.Name);
					}
				}
				else
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Konnte dynamische CoreConfig nicht ermitteln.");
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Schreiben der statischen Core-Config: " + new ExceptionInfo(ex)); 
			}
		}
		#endregion
	
		#region GetNeededAssemblyNames

		#region GetNeededCoreClientTopAssemblies
		/// <summary>
		/// Es werden alle TopLevel-Assembly-Namen geliefert, die im Core für das ClientRunningDirectory
		/// benötigt werden.
		/// </summary>
		/// <param name="yConfig"></param>
		/// <returns></returns>
		private string[] GetNeededCoreClientTopAssemblies(
			CoreDynamicConfiguration yConfig)
		{
			// The main client assembly is always added, so the result has at least one entry;
			// plugin names follow in the order yConfig returns them.
			string[] tResult = new string[0];			
			
			ArrayList tTopAssembliesAL = new ArrayList();

			// Hauptmodul
			tTopAssembliesAL.Add(yConfig.ClientStartClassAssemblyName);

			// clientplugins
			tTopAssembliesAL.AddRange(yConfig.GetClientPlugInAssemblyNames());

			if (tTopAssembliesAL.Count > 0)
			{
				tResult = new string[tTopAssembliesAL.Count];
				int tOffset = 0;
				// Copies the ArrayList entries into the string array in insertion order.
				foreach (string tShortName in tTopAssembliesAL)
				{
					tResult[tOffset] = tShortName;
					tOffset++;
				}
			}

			return tResult;
		}
		#endregion

        #region GetNeededCoreTopAssemblies
        /// <summary>
        /// Gibt alle TopLevelAssemblies zurück, die präsent sein sollten für einen Core auf einer bestimmten Machine
        /// </summary>
        /// <param name="yConfig"></param>
        /// <returns></returns>
        private string[] GetNeededCoreTopAssemblies(
			CoreDynamicConfiguration yConfig)
		{
			// Returns the core start assembly, then each core module's start assembly, then server
			// plugins, then the key provider if named. Duplicates are not removed; dependency
			// resolution happens later in the update pool.
			string[] tResult = new string[0];

			ArrayList tTopAssembliesAL = new ArrayList();
		
			// Core-Hauptmodul
			string tCoreStartClassAssemblyName = GetCoreStartClassAssemblyName(yConfig);
			tTopAssembliesAL.Add(tCoreStartClassAssemblyName);

			// Coremodule
			foreach (CoreModuleConfiguration tCoreModuleConfig in yConfig.CoreModules)
			{
				tTopAssembliesAL.Add(tCoreModuleConfig.StartClassAssemblyName);
			}

			// serverplugins
			tTopAssembliesAL.AddRange(yConfig.GetServerPlugInAssemblyNames());

			// KeyProvider, den der Core aus seinem Verzeichnis lädt
			if (!StringHelpers.IsNullOrEmptyTrimmed(yConfig.KeyProviderAssemblyName))
			{
				tTopAssembliesAL.Add(yConfig.KeyProviderAssemblyName);
			}

			if (tTopAssembliesAL.Count > 0)
			{
				// ArrayList.CopyTo keeps insertion order, so the core start assembly is always
				// element 0.
				tResult = new string[tTopAssembliesAL.Count];
				tTopAssembliesAL.CopyTo(tResult);
			}

			return tResult;
		}
		#endregion
		#endregion

		#region GetCoreRunningDirectory
		/// <summary>
		/// Gibt den CoreRunningDirectory des Cores für diese Machine zurück (bzw. dessen LocalPath falls Remote)
		/// </summary>
		/// <param name="yConfig"></param>
		/// <returns></returns>
		private string GetCoreRunningDirectory(CoreDynamicConfiguration yConfig, out string yLocalCoreRunningDirectory)
		{
			// Returns the path this machine uses to write into the core's directory. The out
			// parameter gives the same directory as seen on the core's own machine; both are
			// CoreRunningDirectory\<core name> for a local core.
			string tResult = string.Empty;
			string tRemoteMachineName = this.GetMachineNameForCoreName(yConfig);

			tResult = Path.Combine(_runtimeEnvironment.Directories.CoreRunningDirectory, yConfig.Name);
			string tLocalCoreRunningDirectory = tResult;
			// A non-empty machine name means the core runs remotely, so the directory is reached
			// through a UNC share.
			if (tRemoteMachineName != string.Empty)
			{
				// Soll Remote gelöst werden, hier das UNCShare aufbauen.
				string tRemoteShareName = yConfig.RemoteShareName.Trim();
				// Without a configured share, the drive's admin share is used. Example:
				// "C:\Cores\A" on machine M gives share "C$", relative path "Cores\A" and UNC
				// "\\M\C$\Cores\A".
				if (StringHelpers.IsNullOrEmpty(tRemoteShareName))
				{
					// DriveLetter abschnippseln
					// bzw. als Admin Share generieren
					int tDriveLetterIndex = tResult.IndexOf(Path.VolumeSeparatorChar);
					if (tDriveLetterIndex >= 0)
					{
						tRemoteShareName = string.Format("{0}$", tResult.Substring(0, tDriveLetterIndex));
						// Index + 2 skips the colon and the following directory separator.
						tResult = StringHelpers.Substring(tResult, tDriveLetterIndex + 2);
					}
				}
				else
				{
					// Assembly und Config liegen im Share in einem UNTERDIRECTORY mit dem logischen Namen des Cores.
					tResult = yConfig.Name;
				}
				tLocalCoreRunningDirectory = tResult;

				// UNCTemplate
				string tCorePath = "\\\\" + tRemoteMachineName + "\\" + tRemoteShareName + "\\" + tResult;
				try
				{
					// The share path plus relative folder is resolved to a local path on the
					// remote machine; if that throws, the UNC path is used as the local directory
					// as well.
					string tLocalName = NetShares.NetShareGetPath(tRemoteMachineName, Path.Combine(tRemoteShareName, tLocalCoreRunningDirectory));
					tLocalCoreRunningDirectory = tLocalName;
				}
				catch (Exception ex)
				{
					tLocalCoreRunningDirectory = tCorePath;

		 			DebugLog.WriteLine(
						_logChannelCoreInstallation,
						"Fehler beim Ermitteln des lokalen Namens des CoreRunning-Directorys {0}:\r\n{1}",
						tCorePath,
						new ExceptionInfo(ex));
				}
				// The returned path is always the UNC path in the remote case, independent of
				// whether the local-name lookup succeeded.
				tResult = tCorePath;
			}
			yLocalCoreRunningDirectory = tLocalCoreRunningDirectory;
			return tResult;
		}
		#endregion

		#region CheckCoreAssemblies
		/// <summary>
		/// Ermittelt alle Assemblies, die in den RunningDirectory des Cores ausgeliefert werden müssen.
		/// </summary>
		/// <param name="yConfig"></param>
		private AssemblyDeliveryCollection CheckCoreAssemblies(
			CoreDynamicConfiguration yConfig)
		{
			// Builds the list of source-to-target copies for the core's running directory by
			// comparing file versions there with the update-pool versions of all needed assemblies
			// and their dependencies.
			DebugLog.WriteLine(_logChannelCoreInstallation, "Ermittle die benötigten Core-Assemblies...");
			AssemblyDeliveryCollection tPathCollection = new AssemblyDeliveryCollection();
			if (yConfig != null)
			{
				string tLocalCoreRunningDirectory = "";
				string tCoreRunningDirectory = GetCoreRunningDirectory(yConfig, out tLocalCoreRunningDirectory);

				DebugLog.WriteLine(_logChannelCoreInstallation, "CoreRunningdirectory={0}", tCoreRunningDirectory);

				string tUpdatePoolRunningDirectory = _runtimeEnvironment.Directories.UpdatePool;
				DebugLog.WriteLine(_logChannelCoreInstallation, "UpdatePoolDir={0}", tUpdatePoolRunningDirectory);

				// Nur die TopLevelAssemblies holen, die Abhängigkeiten werden danach ermittelt
				string[] tLVL1TopAssemblies = this.GetNeededCoreTopAssemblies(yConfig);

				string tTempMessage = "Benötigte TopLevelAssemblies:";
				foreach (string tTop in tLVL1TopAssemblies)
				{
					tTempMessage += "\r\n" + tTop;
				}
				DebugLog.WriteLine(_logChannelCoreInstallation, tTempMessage);

				// Die Abhängigkeiten holen
				ExceptionListener tExceptionListener = new ExceptionListener("GetNeededAssemblyNames");
				// The update pool resolves the top-level names into the full dependency set, each
				// entry carrying its pool file path and version.
				PoolAssemblyInfoCollection tNeededAssemblyNames = this._poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.GetNeededAssembliesForAssembly(tLVL1TopAssemblies);

				tTempMessage = "Benötigte Assemblies:";
				foreach (PoolAssemblyInfo tInfo in tNeededAssemblyNames)
				{
					tTempMessage += "\r\n" + tInfo.AssemblyShortName + "=" + tInfo.FullPath;
				}
				DebugLog.WriteLine(_logChannelCoreInstallation, tTempMessage);

				// Two-pass scheme: the first pass only checks whether anything is out of date. As
				// soon as one file needs delivery, the flag flips and the loop restarts, and the
				// second pass collects every file that is missing, older or of equal version. If
				// nothing is outdated, the collection stays empty.
				bool tOnlyDeliverNewerAssemblies = false; // initial
				bool tTryAgain = true;

				#region SCHLEIFE FÜR WIEDERHOLTES Abarbeiten der Assemblies
				while (tTryAgain)
				{
					tTryAgain = false;
					foreach (PoolAssemblyInfo tInfo in tNeededAssemblyNames)
					{
						bool NeedsToBeDone = false;

						// The target file keeps the pool file's name, placed in the core running
						// directory (UNC for remote cores).
						string tAssemblyFilePath = Path.Combine(tCoreRunningDirectory, Path.GetFileName(tInfo.FullPath));

						// falls für das TargetAssembly-File gar kein Pfad ermittelbar ist, oder es die Datei am Pfad gar nicht gibt gleich mal kopieren...
						if (tAssemblyFilePath != string.Empty && File.Exists(tAssemblyFilePath))
						{
							// falls es das File also gibt, vergleichen wir die Versionen
							try
							{
								DebugLog.WriteLine(_logChannelCoreInstallation, "Datei " + tAssemblyFilePath + " war vorhanden, prüfe Version...");
								Version tTargetVer = FileHelper.GetFileVersion(tAssemblyFilePath);
								Version tMyVer = tInfo.VersionVersion;

								string tVerInfoString = string.Format("Exists:{0} Needed:{1}",tTargetVer, tMyVer );

								// Auslieferung erfolgt immer dann, wenn die Versionen der Dateien auf dem Zielcore älter
								// sind als die Versionen der im Pool befindlichen Dateien. (CompareTo Return<0 ist also genau einzukalkulieren)
								if (tTargetVer.CompareTo(tMyVer) < 0 && tOnlyDeliverNewerAssemblies == false)
								{
									DebugLog.WriteLine(_logChannelCoreInstallation, "Datei {0} hatte zu alte Version ({1}).", tAssemblyFilePath, tVerInfoString);
									NeedsToBeDone = true;
								}
								else if (tTargetVer.CompareTo(tMyVer) <= 0 && tOnlyDeliverNewerAssemblies == true)
								{
									DebugLog.WriteLine(_logChannelCoreInstallation, "Datei {0} hatte zu alte oder gleiche Version und wird ausgeliefert ({1}).", tAssemblyFilePath, tVerInfoString);
									NeedsToBeDone = true;
								}
								else
								{
									DebugLog.WriteLine(_logChannelCoreInstallation, "Datei-Version von {0} ist OK ({1}).", tAssemblyFilePath, tVerInfoString);
								}
							}
							catch (Exception ex)
							{
								DebugLog.WriteLine(_logChannelCoreDeInstallation, "Fehler beim Prüfen der Version con Datei {0}:{1}", tAssemblyFilePath, new ExceptionInfo(ex));
								// If the installed version cannot be read, the file is treated as
								// needing delivery.
								NeedsToBeDone = true;
							}
								
						} // Fileexists? + Versionscheck?
						else
						{
							DebugLog.WriteLine(_logChannelCoreInstallation, "Datei {0} war NICHT vorhanden.", tAssemblyFilePath);
							NeedsToBeDone = true;
						} // FileExists?

						if (NeedsToBeDone)
						{
							if (tOnlyDeliverNewerAssemblies)
							{
								DebugLog.WriteLine(_logChannelCoreInstallation, "Auslieferung der Assembly {0} notwendig.", tInfo.AssemblyShortName);

								string tSourceFilePath = tInfo.FullPath;
								tAssemblyFilePath = Path.Combine(tCoreRunningDirectory, Path.GetFileName(tSourceFilePath));
								// The assembly and each companion file found beside it in the pool
								// (first array element is the path) are added with targets in the
								// core running directory.
								tPathCollection.Add(tSourceFilePath, tAssemblyFilePath);

								string[][] existingFiles = GetExistingAdditionalFilePathsAndPostfixes(tInfo, _logChannelCoreInstallation);
								foreach (string[] tDependency in existingFiles)
								{
									string tDependencyFileName = Path.GetFileName(tDependency[0]);
									string tTargetDependencyFilePath = Path.Combine(tCoreRunningDirectory, tDependencyFileName);
									tPathCollection.Add(tDependency[0], tTargetDependencyFilePath);
								}
							}
							else
							{
								tOnlyDeliverNewerAssemblies = true;
								tTryAgain = true;
								// Leaving the foreach restarts the while loop from the first
								// assembly, now with tOnlyDeliverNewerAssemblies set.
								break;
							} // newerwithonly?
						} // need or not
					} // foreach
				} // while wdh

				// Set to true whenever yConfig is non-null, whether or not any copies were
				// collected.
				tPathCollection.DeliveryPossible = true;
				#endregion
			}
			return tPathCollection;
		}
		#endregion

		#region DeliverAssemblyTo
		/// <summary>
		/// Copies the pool file of an assembly into the destination directory, overwriting an
		/// existing file. No copy happens when the assembly is not found in the pool.
		/// </summary>
		private void DeliverAssemblyTo(string yAssemblyName, string yDestinationDirectory)
		{
			string tSourceFilePath = this.GetFilePathFromAssemblyName(yAssemblyName, _runtimeEnvironment.Directories.UpdatePool);
			string tDestFilePath = Path.Combine(yDestinationDirectory, Path.GetFileName(tSourceFilePath));
			if (tSourceFilePath != string.Empty && tDestFilePath != string.Empty)
			{
				File.Copy(tSourceFilePath, tDestFilePath, true);
			}
		}
		#endregion

		#region GetFilePathFromAssemblyName
		private string GetFilePathFromAssemblyName(string yAssemblyName, string ySearchDirectoryName)
		{
			// Prefers "<name>.dll" and falls back to "<name>.exe". Example: "Foo" gives
			// ...\Foo.dll if present, otherwise ...\Foo.exe if present, otherwise an empty string.
			string tFileName = yAssemblyName + ".dll";
			if (!File.Exists(Path.Combine(ySearchDirectoryName, tFileName)))
			{
				tFileName = yAssemblyName + ".exe";
			}
			tFileName = Path.Combine(ySearchDirectoryName, tFileName);
		
			if (File.Exists(tFileName))
			{			
				return tFileName;
			}
		
			return string.Empty;
		}
		#endregion

		#region Core-Config-File-Modifikationen
		#region GetCorePublicKey
		/// <summary>
		/// Ermittelt den PublicKey des für den Core bestimmten Schlüssels aus dem übergebenen KeyProvider
		/// </summary>
		/// <param name="yCoreConfig"></param>
		private void GetCorePublicKey(CoreDynamicConfiguration yCoreConfig)
		{
			// dll im UpdatePoolDirectory
			string tPoolDir = _runtimeEnvironment.Directories.UpdatePool; 
			// Both the key provider assembly (found in the update pool) and its class name are
			// needed before anything is loaded.
			string tKeyProviderAssemblyFilePath = GetFilePathFromAssemblyName(yCoreConfig.KeyProviderAssemblyName, tPoolDir);
			string tKeyProviderClassName = yCoreConfig.KeyProviderClassName;

			if (tKeyProviderAssemblyFilePath != string.Empty && tKeyProviderClassName != string.Empty)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Lade KeyProvider aus Assembly {0}, Class {1}.", tKeyProviderAssemblyFilePath, tKeyProviderClassName);

				try
				{
					// The key provider is loaded through a KeyProviderGetter created from this
					// executing assembly in its own AppDomain, so the provider assembly can be
					// dropped again by unloading that domain.
					AppDomain tAd = AppDomain.CreateDomain("CoreInstallationManager.KeyProviderGetter");
					string tLoader = System.Reflection.Assembly.GetExecutingAssembly().Location;
					KeyProviderGetter tObj = (KeyProviderGetter)tAd.CreateInstanceFrom(tLoader, typeof(KeyProviderGetter).FullName).Unwrap();
					
					DebugLog.WriteLine(_logChannelCoreInstallation, "KeyProviderGetter geladen.");

					tObj.Connect(DebugLog.DoLogging);
					
					// Only the public part of the provider's key is kept and compared with the
					// configuration.
					PublicRSAKey tKey = tObj.GetPrivateKey(tKeyProviderAssemblyFilePath, tKeyProviderClassName).ExportPublicKey();
					DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Key(modulus):{0}", tKey.Modulus);
                    if (yCoreConfig.CorePublicKey != null)
					{
						DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Key aus Config geladen.");

						// The stored key is replaced only if exponent or modulus differ byte by
						// byte, so an unchanged key causes no configuration write.
						if (!this.AreArraysEqual(yCoreConfig.CorePublicKey.Exponent, tKey.Exponent) || !this.AreArraysEqual(yCoreConfig.CorePublicKey.Modulus, tKey.Modulus))
						{
							DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Key hat sich geändert, wird daher zurückgeschrieben.");

							yCoreConfig.CorePublicKey = tKey;
							DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Key in Dyn.Config reingeschrieben.");

							ExceptionListener tExceptionListener = new ExceptionListener("CoreSetConfig");
							// Writes the updated dynamic configuration back through
							// CoreConfigManager; failures are reported through the listener and
							// logged, not thrown.
							_runtimeEnvironment.Environment.CoreConfigManager.SetConfiguration(yCoreConfig, yCoreConfig.Name, Guid.Empty, tExceptionListener);
							if (tExceptionListener.HasCatchedExceptions)
							{
								DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Fehler beim Rausschreiben der Config:\r\n" + tExceptionListener.LastExceptionInfo);
							}
							else
							{
								DebugLog.WriteLine(_logChannelCoreInstallation, "GETCOREPUBLICKEY: Config in InfoStore rausgeschrieben.");
							}
						}
					}
					else
					{
                        DebugLog.WriteLine(_logChannelCoreInstallation, "Key in Config ist leer, wird daher reingeschrieben.");
						// With no key stored yet, the provider's key is always written and the
						// configuration saved the same way.
						yCoreConfig.CorePublicKey = tKey;
						DebugLog.WriteLine(_logChannelCoreInstallation, "Key in Dyn.Config reingeschrieben.");

						ExceptionListener tExceptionListener = new ExceptionListener("CoreSetConfig");
						_runtimeEnvironment.Environment.CoreConfigManager.SetConfiguration(yCoreConfig, yCoreConfig.Name, Guid.Empty, tExceptionListener);
						if (tExceptionListener.HasCatchedExceptions)
						{
							DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Rausschreiben der Config:\r\n" + tExceptionListener.LastExceptionInfo);
						}
						else
						{
							DebugLog.WriteLine(_logChannelCoreInstallation, "Config in InfoStore rausgeschrieben.");
						}
					}
					// The helper domain is unloaded once the key work is done.
					AppDomain.Unload(tAd);
				}
				catch (Exception ex)
				{
					// Any exception from loading, key retrieval or comparison is logged with the
					// core name and swallowed.
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Ermitteln des KeyProviders bzw. CorePublicKey für Core {0}:\r\n{1}", yCoreConfig.Name, new ExceptionInfo(ex));
				}
			}
			else
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Entweder Assembly '{0}' oder  Class '{1}' war leer.", tKeyProviderAssemblyFilePath, tKeyProviderClassName);
			}
		}
		#endregion

		#region WriteCoreAdditionalSpecialConfigSettings
		/// <summary>
		/// Schreibt etwaige AdditionalSpecialConfigSettings in die Config rein.
		/// </summary>
		/// <param name="yCoreConfig"></param>
		private void WriteCoreAdditionalSpecialConfigSettings(
			CoreDynamicConfiguration yCoreConfig, 
			string yFilePath)
		{
			// dll im UpdatePoolDirectory
			string tPoolDir = _runtimeEnvironment.Directories.UpdatePool; 
			// Same key-provider lookup as GetCorePublicKey; if the assembly or class is missing,
			// neither the provider settings nor the additional app settings are written to the
			// file.
			string tKeyProviderAssemblyFilePath = GetFilePathFromAssemblyName(yCoreConfig.KeyProviderAssemblyName, tPoolDir);
			string tKeyProviderClassName = yCoreConfig.KeyProviderClassName;

			if (tKeyProviderAssemblyFilePath != string.Empty && tKeyProviderClassName != string.Empty)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Lade KeyProvider aus Assembly {0}, Class {1}.", tKeyProviderAssemblyFilePath, tKeyProviderClassName);

				try
				{
					AppDomain tAd = AppDomain.CreateDomain("CoreInstallationManager.KeyProviderGetter");
					string tLoader = System.Reflection.Assembly.GetExecutingAssembly().Location;
					KeyProviderGetter tObj = (KeyProviderGetter)tAd.CreateInstanceFrom(tLoader, typeof(KeyProviderGetter).FullName).Unwrap();
					
					DebugLog.WriteLine(_logChannelCoreInstallation, "KeyProviderGetter geladen.");

					tObj.Connect(DebugLog.DoLogging);
					
					// The provider edits the config file at yFilePath from inside the helper
					// domain before that domain is unloaded.
					tObj.AddSpecialConfigSettings(yCoreConfig, tKeyProviderAssemblyFilePath, tKeyProviderClassName, yFilePath);
					AppDomain.Unload(tAd);

					// Additional app settings held in the dynamic configuration, such as
					// CoreAdminBinPath set by WriteStaticConfigBesideCore, are written as add
					// nodes into the saved file afterwards.
					string[] tKeys = yCoreConfig.GetAdditionalAppSettingsKeys();

					if (tKeys.Length > 0)
					{
						// The file is loaded again after the provider's edits, so both sets of
						// changes end up in the saved file.
						CoreConfigEditManager tCoreConfEdit = new CoreConfigEditManager(yCoreConfig);
						tCoreConfEdit.Load(yFilePath);

						foreach (string tKey in tKeys)
						{ 
							string tValue = yCoreConfig.GetAdditionalAppSetting(tKey);
							tCoreConfEdit.SetAddKeyNode(tKey, tValue);
						}

						tCoreConfEdit.Save(yFilePath);
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Ermitteln des KeyProviders bzw. CorePublicKey für Core {0}:\r\n{1}", yCoreConfig.Name, new ExceptionInfo(ex));
				}
			}
			else
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Entweder Assembly '{0}' oder  Class '{1}' war leer.", tKeyProviderAssemblyFilePath, tKeyProviderClassName);
			}
		}
		#endregion


		#region AreArraysEqual
		/// <summary>
		/// Vergleicht ob Arrays inhaltlich gleich sind
		/// </summary>
		/// <param name="a1"></param>
		/// <param name="a2"></param>
		/// <returns></returns>
		private bool AreArraysEqual(byte[] a1, byte[] a2)
		{
			bool tResult = false;
			// Arrays of different length are unequal; two empty arrays count as equal. A null
			// argument throws, which GetCorePublicKey's catch handles.
			if (a1.Length == a2.Length)
			{
				tResult = true;
				for (int tI = 0; tI < a1.Length; tI++)
				{
					if (a1[tI] != a2[tI])
					{
						tResult = false;
						break;
					}
				}
			}
			return tResult;
		}
		#endregion

		#endregion
	
		#region GetLastDateTimeFromDirectory
		/// <summary>
		/// Sucht die letzte verfügbare Uhrzeit des letzten Files in einem Verzeichnis
		/// </summary>
		/// <param name="yDirectory"></param>
		/// <returns></returns>
		private DateTime GetLastDateTimeFromDirectory(string yDirectory)
		{
			// Returns the newest creation or last-write time among the files directly in the
			// directory, without subfolders. An empty or unreadable directory gives
			// DateTime.MinValue.
			DateTime tResult = DateTime.MinValue;
			try
			{
				DirectoryInfo tDirInfo = new DirectoryInfo(yDirectory);
				FileInfo[] tFileInfos = tDirInfo.GetFiles();
				foreach (FileInfo tInf in tFileInfos)
				{
					if (tInf.CreationTime > tResult)
					{
						tResult = tInf.CreationTime;
					}
					if (tInf.LastWriteTime > tResult)
					{
						tResult = tInf.LastWriteTime;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "GetLastDateTimeFromDirectory\r\n" + new ExceptionInfo(ex));
			}

			// Millisekunden auf 0 zwingen, damit es mit der Uhr übereinstimmt
			tResult = new DateTime(tResult.Year, tResult.Month, tResult.Day, tResult.Hour, tResult.Minute, tResult.Second, 0);
			return tResult;
		}
		#endregion

		#region GetFileSetForAssemblyName
		/// <summary>
		/// Describes each needed file by name, assembly short name and version, then asks
		/// _assemblyFileDeliveryManager for a file set against the update pool. Returns null when
		/// no file info was collected.
		/// </summary>
		private AssemblyDeliveryFileSet GetFileSetForAssemblyName(string[] yAssemblyNames, ExceptionListener yListener)
		{
			DebugLog.WriteLine(_logChannelCoreInstallation, "Ermittle auszuliefernde Dateien für: " + StringHelpers.ConcatWithDelimiter(",", ",", yAssemblyNames));
			AssemblyDeliveryFileSet tFileSet = null;

			// mit ALLEN abhängigkeiten ermitteln
			ArrayList tFileInfos = new ArrayList();
			try
			{
				// The pool expands the given names into the full dependency list; an exception
				// here or later is recorded in yListener, and entries gathered before it are still
				// used.
				PoolAssemblyInfoCollection tInfos = this._poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.GetNeededAssembliesForAssembly(yAssemblyNames);

				string tAssNames = string.Empty;
				foreach (string tTmp in yAssemblyNames)
				{
					tAssNames = tAssNames + " " + tTmp;
				}
				DebugLog.WriteLine(_logChannelCoreInstallation, "Es wurden {0} Abhängigkeiten für die Assemblies [{1}] gefunden.", tInfos.Count, tAssNames);

				foreach (PoolAssemblyInfo tInfo in tInfos)
				{
					AssemblyDeliveryFileInfo tFileInfo = new AssemblyDeliveryFileInfo();
					tFileInfo.FileName = Path.GetFileName(tInfo.FullPath);
					tFileInfo.AssemblyShortName = tInfo.AssemblyShortName;
					tFileInfo.Version = tInfo.VersionVersion;
					DebugLog.WriteLine(_logChannelCoreInstallation, "Von Datei {0} wird Version {1} benötigt.", tFileInfo.FileName, tFileInfo.Version);
					tFileInfos.Add(tFileInfo);

                    string[][] existingFiles = GetExistingAdditionalFilePathsAndPostfixes(tInfo, _logChannelCoreInstallation);
                    foreach (string[] tDependency in existingFiles)
					{
						AssemblyDeliveryFileInfo tXmlConfigFileInfo = new AssemblyDeliveryFileInfo();
						tXmlConfigFileInfo.FileName = Path.GetFileName(tDependency[0]);
						tXmlConfigFileInfo.AssemblyShortName = tInfo.AssemblyShortName + tDependency[1];
						tXmlConfigFileInfo.Version = new Version(0,0,0,0);
						DebugLog.WriteLine(_logChannelCoreInstallation, tDependency[1] + "-Datei zu Datei {0}, Version {1} wird ebenfalls übertragen ({2}).", tFileInfo.FileName, tFileInfo.Version, tXmlConfigFileInfo.FileName);
						tFileInfos.Add(tXmlConfigFileInfo);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForAssemblyName:\r\n" + new ExceptionInfo(ex));
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (tFileInfos.Count > 0)
			{
				AssemblyDeliveryFileInfo[] tTmpInfos = new AssemblyDeliveryFileInfo[tFileInfos.Count];
				tFileInfos.CopyTo(tTmpInfos);
				// The ArrayList is copied into a typed array because the delivery manager takes
				// AssemblyDeliveryFileInfo[].
				tFileSet = _assemblyFileDeliveryManager.GetFileSet(tTmpInfos, _runtimeEnvironment.Directories.UpdatePool);
			}
			return tFileSet;
		}
		#endregion
	}
}
