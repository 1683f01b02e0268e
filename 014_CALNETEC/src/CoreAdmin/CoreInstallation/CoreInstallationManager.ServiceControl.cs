using System;
using System.IO;
using System.ServiceProcess;
using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	/// <summary>
	/// Die Arbeiter der Core-Installation: Status, Start, Stopp und Deinstallation des Dienstes eines Cores
	/// (im Daemon-Modus über den PELMETRADaemonController) und das Abarbeiten der Core-Check-Jobs.
	/// </summary>
	public partial class CoreInstallationManager
	{
		private static readonly TimeSpan _coreServiceStartTimeOut = TimeSpan.FromMinutes(7);
		private static readonly TimeSpan _coreServiceStopTimeOut = TimeSpan.FromSeconds(60);

		#region Dienst-Steuerung
		/// <summary>
		/// Liefert die Status-Info, inwiefern der über die CoreConfig angesprochene Core als Dienst (bzw. Daemon) installiert ist und läuft.
		/// </summary>
		public CoreServiceRunningStatus GetCoreServiceRunningStatus(CoreDynamicConfiguration yConfig)
		{
			if (yConfig == null)
			{
				return CoreServiceRunningStatus.Error;
			}
			try
			{
				using (CoreInstallationServiceController controller = GetCoreServiceController(yConfig))
				{
					return controller == null ? CoreServiceRunningStatus.NotInstalled : controller.RunningStatus;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCheckMandantAvailability, "Fehler beim Ermitteln des Status von Core {0}:\r\n{1}", yConfig.Name, new ExceptionInfo(ex));
				return CoreServiceRunningStatus.Error;
			}
		}

		/// <summary>
		/// Der Controller des Dienstes eines Cores, null, wenn er nicht installiert ist: im Daemon-Modus gilt
		/// der Core als installiert, wenn seine Exe im RunningDirectory liegt, sonst, wenn der Dienst auf
		/// seiner Maschine existiert.
		/// </summary>
		private CoreInstallationServiceController GetCoreServiceController(CoreDynamicConfiguration yConfig)
		{
			string machineName = GetMachineNameForCoreName(yConfig);
			if (_runtimeEnvironment.DaemonMode)
			{
				string exeFilePath = GetCoreExeFilePath(yConfig);
				if (!File.Exists(exeFilePath))
				{
					return null;
				}
				PELMETRADaemonController daemonController = new PELMETRADaemonController(yConfig.ServiceName, exeFilePath, machineName == string.Empty ? null : machineName);
				return new CoreInstallationServiceController(daemonController, yConfig.Name);
			}
			ServiceController[] services = machineName == string.Empty ? ServiceController.GetServices() : ServiceController.GetServices(machineName);
			foreach (ServiceController service in services)
			{
				if (string.Compare(service.ServiceName, yConfig.ServiceName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return new CoreInstallationServiceController(service, yConfig.Name);
				}
			}
			return null;
		}

		private string GetCoreExeFilePath(CoreDynamicConfiguration yConfig)
		{
			string localCoreRunningDirectory;
			string coreRunningDirectory = GetCoreRunningDirectory(yConfig, out localCoreRunningDirectory);
			return Path.Combine(coreRunningDirectory, GetCoreStartClassAssemblyName(yConfig) + ".exe");
		}

		/// <summary>
		/// Startet den Dienst des Cores und wartet, bis er läuft.
		/// </summary>
		private bool CoreServiceDoStart(string yCoreName, CoreDynamicConfiguration yConfig)
		{
			bool result = false;
			try
			{
				using (CoreInstallationServiceController controller = GetCoreServiceController(yConfig))
				{
					if (controller != null)
					{
						DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wird gestartet...", yCoreName);
						controller.Start();
						DateTime end = DateTime.Now + _coreServiceStartTimeOut;
						while (!controller.IsRunning && DateTime.Now < end)
						{
							System.Threading.Thread.Sleep(100);
						}
						result = controller.IsRunning;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Starten des Cores {0}:\r\n{1}", yCoreName, new ExceptionInfo(ex));
			}
			DebugLog.WriteLine(_logChannelCoreInstallation, "Core {0} gestartet: {1}", yCoreName, result);
			return result;
		}

		/// <summary>
		/// Stoppt den Dienst des Cores und wartet, bis er steht.
		/// </summary>
		private bool CoreServiceDoStopp(string yCoreName, CoreDynamicConfiguration yConfig)
		{
			bool result = false;
			try
			{
				using (CoreInstallationServiceController controller = GetCoreServiceController(yConfig))
				{
					if (controller != null)
					{
						DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wird gestoppt...", yCoreName);
						controller.Stop();
						DateTime end = DateTime.Now + _coreServiceStopTimeOut;
						while (!controller.IsStopped && DateTime.Now < end)
						{
							System.Threading.Thread.Sleep(100);
						}
						result = controller.IsStopped;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Stoppen des Cores {0}:\r\n{1}", yCoreName, new ExceptionInfo(ex));
			}
			DebugLog.WriteLine(_logChannelCoreInstallation, "Core {0} gestoppt: {1}", yCoreName, result);
			return result;
		}

		/// <summary>
		/// Deinstalliert den (gestoppten) Dienst des Cores; ein Daemon ist nirgends eingetragen, für ihn ist nichts zu tun.
		/// </summary>
		private bool CoreServiceDoDeInstall(string yCoreName, CoreDynamicConfiguration yConfig)
		{
			if (_runtimeEnvironment.DaemonMode)
			{
				return true;
			}
			bool result = false;
			ExceptionListener listener = new ExceptionListener("CoreServiceDoDeInstall");
			try
			{
				CoreServiceInstaller installer = CreateServiceInstaller(yCoreName, GetCoreExeFilePath(yConfig), true, true, yConfig);
				if (installer != null)
				{
					result = installer.UnInstall(listener);
					if (result)
					{
						_serviceInstallationLogger.RemoveRegisteredService(yConfig.ServiceName, yConfig.MachineName);
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				UnloadOtherAppDomain();
			}
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannelCoreDeInstallation, "Fehler beim Deinstallieren des Cores {0}:\r\n{1}", yCoreName, listener);
			}
			return result;
		}

		/// <summary>
		/// Installiert den Dienst des Cores; im Daemon-Modus genügt die ausgelieferte Exe.
		/// </summary>
		private bool CoreServiceDoInstall(string yCoreName, CoreDynamicConfiguration yConfig)
		{
			if (_runtimeEnvironment.DaemonMode)
			{
				return File.Exists(GetCoreExeFilePath(yConfig));
			}
			bool result = false;
			ExceptionListener listener = new ExceptionListener("CoreServiceDoInstall");
			try
			{
				CoreServiceInstaller installer = CreateServiceInstaller(yCoreName, GetCoreExeFilePath(yConfig), true, true, yConfig);
				if (installer != null)
				{
					result = installer.InstallService(true, listener) == CoreServiceInstallerResult.OK;
					if (result)
					{
						_serviceInstallationLogger.RegisterInstalledService(yConfig.ServiceName, yConfig.MachineName);
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				UnloadOtherAppDomain();
			}
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Installieren des Cores {0}:\r\n{1}", yCoreName, listener);
			}
			return result;
		}

		private void UnloadOtherAppDomain()
		{
			if (_otherAppDomain != null)
			{
				try
				{
					AppDomain.Unload(_otherAppDomain);
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Entladen der AppDomain des ServiceInstallers:\r\n{0}", new ExceptionInfo(ex));
				}
				_otherAppDomain = null;
			}
		}
		#endregion

		#region Core-Check-Jobs
		/// <summary>
		/// Arbeitet alle eingetragenen Core-Check-Jobs ab, mit den Argumenten, mit denen sie eingetragen wurden.
		/// </summary>
		private void WorkerProcessCheckCores()
		{
			foreach (string coreName in _jobQueue.GetCoreNamesToCheck())
			{
				_jobQueue.SetCoreNameWorking(coreName);
				CoreCheckToDoJobQueue.CoreCheckArgs args = _jobQueue.GetArgsForCore(coreName);
				bool ok = false;
				try
				{
					ok = WorkerCheckOneCore(coreName, args.MandantenID, args.OverrideCheckTime, args.OnlyStopCoreIfSessionExclusive, args.SessionID, args.DontStopIfRunning, false);
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Check des Cores {0}:\r\n{1}", coreName, new ExceptionInfo(ex));
				}
				if (ok)
				{
					_jobQueue.SetCoreNameChecked(coreName);
				}
				else
				{
					_jobQueue.SetCoreNameError(coreName);
				}
			}
		}

		/// <summary>
		/// Prüft einen Core: liefert die benötigten Assemblies aus dem UpdatePool in sein RunningDirectory aus
		/// (ein laufender Core wird dazu gestoppt, außer yDontStopIfRunning, oder yOnlyStopIfSessionExclusive und
		/// andere Sessions arbeiten auf ihm), schreibt seine statische Config, vermerkt Prüf- und Versionszeit in
		/// seiner dynamischen Config, installiert seinen Dienst und startet ihn (außer yDontStart). yMandantId
		/// nennt den Mandanten, für den geprüft wird (nur für das Log).
		/// </summary>
		private bool WorkerCheckOneCore(string yCoreName, Guid yMandantId, bool yOverrideCheckTime, bool yOnlyStopIfSessionExclusive, Guid ySessionId, bool yDontStopIfRunning, bool yDontStart)
		{
			DebugLog.WriteLine(_logChannelCoreInstallation, "Prüfe Core {0} (Mandant {1})...", yCoreName, yMandantId);
			_jobQueue.SetCoreNameJustDoing(yCoreName, "Lade Config...", 10);
			CoreDynamicConfiguration config = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(5));
			if (config == null)
			{
				return false;
			}

			CoreServiceRunningStatus status = GetCoreServiceRunningStatus(config);
			if (status == CoreServiceRunningStatus.Error)
			{
				return false;
			}
			bool running = status == CoreServiceRunningStatus.RunningStoppable || status == CoreServiceRunningStatus.RunningNotStoppable;

			// Ohne yOverrideCheckTime wird ein installierter Core, der seit der letzten Änderung des UpdatePools
			// schon geprüft wurde, nicht nochmals beliefert.
			AssemblyDeliveryCollection deliveries = new AssemblyDeliveryCollection();
			if (yOverrideCheckTime || status == CoreServiceRunningStatus.NotInstalled
				|| config.InstallationCheckedDateTime < _poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.LastDirtyTime)
			{
				_jobQueue.SetCoreNameJustDoing(yCoreName, "Ermittle benötigte Assemblies...", 10);
				deliveries = CheckCoreAssemblies(config);
				if (!deliveries.DeliveryPossible)
				{
					return false;
				}
			}

			if (deliveries.Count > 0 && running)
			{
				bool mayStop = !yDontStopIfRunning && status == CoreServiceRunningStatus.RunningStoppable;
				if (mayStop && yOnlyStopIfSessionExclusive)
				{
					mayStop = IsExclusiveSessionOnCore(yCoreName, ySessionId);
				}
				if (!mayStop)
				{
					DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} läuft und wird nicht gestoppt; {1} Assemblies werden nicht ausgeliefert.", yCoreName, deliveries.Count);
					return true;
				}
				_jobQueue.SetCoreNameJustDoing(yCoreName, "Stoppe Core...", 10);
				if (!CoreServiceDoStopp(yCoreName, config))
				{
					return false;
				}
			}

			if (deliveries.Count > 0)
			{
				_jobQueue.SetCoreNameJustDoing(yCoreName, "Liefere Assemblies aus...", 10);
				foreach (AssemblyDelivery delivery in deliveries)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(delivery.DestinationPath));
					File.Copy(delivery.SourcePath, delivery.DestinationPath, true);
				}
			}

			_jobQueue.SetCoreNameJustDoing(yCoreName, "Schreibe Config...", 10);
			GetCorePublicKey(config);
			WriteStaticConfigBesideCore(config);
			if (deliveries.Count > 0)
			{
				config.InstallationVersionDateTime = GetLastFileDateTimeInUpdatePool();
			}
			config.InstallationCheckedDateTime = DateTime.Now;
			SaveCoreConfig(config);

			if (GetCoreServiceRunningStatus(config) == CoreServiceRunningStatus.NotInstalled)
			{
				_jobQueue.SetCoreNameJustDoing(yCoreName, "Installiere Core...", 10);
				if (!CoreServiceDoInstall(yCoreName, config))
				{
					return false;
				}
			}

			if (!yDontStart && GetCoreServiceRunningStatus(config) == CoreServiceRunningStatus.InstalledButNotRunning)
			{
				_jobQueue.SetCoreNameJustDoing(yCoreName, "Starte Core...", 10);
				return CoreServiceDoStart(yCoreName, config);
			}
			return true;
		}
		#endregion
	}
}
