/*
 * Runs WatchDogService.exe under mono as a daemon next to a running CoreAdmin, with a config that
 * points it at that CoreAdmin's service info. Through its Checking log the test sees it reach the
 * CoreAdmin, notice the CoreAdmin being stopped and restart it. The restart counts once the
 * CoreAdmin answers pings and writes RUNNING.TXT. The watchdog, then the CoreAdmin, are stopped
 * afterward.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Tests.CoreAdminService;
using Xunit;

namespace CALNETEC.Tests.WatchDogService
{
	public class WatchDogServiceTests
	{
		/// <summary>
		/// FileShare.ReadWrite lets the log be read while the watchdog holds it open for writing; a
		/// missing file reads as empty, so waits keep polling.
		/// </summary>
		private static string ReadLog(string yFile)
		{
			if (!File.Exists(yFile))
				return "";
			using (FileStream stream = new FileStream(yFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				return new StreamReader(stream).ReadToEnd();
		}

		/// <summary>
		/// Polls every half second until the condition holds or the time runs out; with zero
		/// seconds the condition is never checked and the result is false.
		/// </summary>
		private static bool WaitFor(Func<bool> yCondition, int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (DateTime.Now < end)
			{
				if (yCondition())
					return true;
				Thread.Sleep(500);
			}
			return false;
		}

		/// <summary>
		/// The watchdog runs from the CoreAdmin's folder (its working folder is where it finds
		/// CoreAdminService.exe to start again), watching the CoreAdmin through its service info.
		/// </summary>
		[Fact]
		public void Watchdog_ReachesTheCoreAdmin_AndStartsItAgainWhenItIsStopped()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);

				// A random suffix gives each run its own daemon name, so it cannot meet a watchdog
				// left over from another run.
				string watchDogName = "WatchDogTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
				// The watchdog's client side gets 21 ports, starting at one that was free.
				int minPort = CoreAdminDaemonProcess.FreePort();
				File.WriteAllText(Path.Combine(coreAdmin.Folder, "WatchDogService.exe.config"),
					"<configuration><appSettings>" +
					"<add key=\"ServiceName\" value=\"" + watchDogName + "\" />" +
					"<add key=\"CoreAdminInfoServiceUrl\" value=\"" + coreAdmin.ServiceInfoUrl + "\" />" +
					"<add key=\"ClientSideMinPortNumber\" value=\"" + minPort + "\" />" +
					"<add key=\"ClientSideMaxPortNumber\" value=\"" + (minPort + 20) + "\" />" +
					"<add key=\"LogsEnabled\" value=\"true\" />" +
					"</appSettings></configuration>");
				// The working folder is the CoreAdmin's, where the watchdog looks for
				// CoreAdminService.exe to start again.
				ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(coreAdmin.Folder, "WatchDogService.exe") + "\" Daemon");
				start.WorkingDirectory = coreAdmin.Folder;
				start.UseShellExecute = false;
				// MONO_IOMAP=all makes mono tolerate file names whose case or separators differ
				// from those on disk.
				start.EnvironmentVariables["MONO_IOMAP"] = "all";
				using (Process watchDog = Process.Start(start))
				{
					try
					{
						string checkLog = Path.Combine(coreAdmin.Folder, "WatchDogService.Checking.log");
						// Waits up to a minute for the log line of a successful check before
						// stopping the CoreAdmin.
						Assert.True(WaitFor(() => ReadLog(checkLog).Contains("Ergebnis des Check des CoreAdmin: True"), 60), ReadLog(checkLog));

						Assert.True(coreAdmin.Stop(), coreAdmin.Log);

						Assert.True(WaitFor(() => ReadLog(checkLog).Contains("Es muß nun das Service des CoreAdmins neu gestartet werden."), 60), ReadLog(checkLog));
						Assert.True(WaitFor(() => PELMETRADaemonBase.PingDaemon(coreAdmin.DaemonName, new ExceptionListener("Ping")), 120), ReadLog(checkLog));
						// The CoreAdmin started again is through its start when it has written RUNNING.TXT.
						Assert.True(WaitFor(() => File.Exists(Path.Combine(coreAdmin.Folder, "RUNNING.TXT")), 180), coreAdmin.Log);
					}
					finally
					{
						// Stopped in finally, and killed after 30 seconds, so no watchdog is left
						// running to restart the CoreAdmin.
						PELMETRADaemonBase.StopDaemon(watchDogName, null, new ExceptionListener("StopWatchDog"));
						if (!watchDog.WaitForExit(30000))
							watchDog.Kill();
					}
					// The restarted CoreAdmin is stopped only once the watchdog is gone, so
					// nothing starts it again; the test then waits until its channel closes.
					PELMETRADaemonBase.StopDaemon(coreAdmin.DaemonName, null, new ExceptionListener("StopCoreAdmin"));
					Assert.True(coreAdmin.WaitForChannelClosed(180), coreAdmin.Log);
				}
			}
		}
	}
}
