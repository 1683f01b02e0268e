/*
 * Runs CopyHook.exe end to end. Each run writes a config with the answer, DSR, source and
 * destination settings plus the test's own pairs. It then executes the tool in a new AppDomain
 * that uses this config, and returns the text of the answer file. The first test walks through the
 * checks made before any copy. The update tests act as the application: they wait for the DSR
 * file, then kill a sleeping process the tool waits on. After that they check the replaced files,
 * the restart command, and the rollback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace CALNETEC.Tests.CopyHookRunning
{
	/// <summary>
	/// Runs CopyHook's own Main in a domain of its own, whose config file holds the settings that
	/// CopyHookCaller would write beside the tool.
	/// </summary>
	public class CopyHookRunnerTests : IDisposable
	{
		/// <summary>
		/// One folder per test instance; xUnit builds a new instance for each test, so tests do not
		/// share files.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "CopyHookTest" + Guid.NewGuid().ToString("N"));

		public CopyHookRunnerTests()
		{
			Directory.CreateDirectory(Path.Combine(_dir, "src"));
			Directory.CreateDirectory(Path.Combine(_dir, "dst"));
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private string At(string yName)
		{
			return Path.Combine(_dir, yName);
		}

		/// <summary>Runs the tool with the given key/value pairs and returns the answer file's text.</summary>
		private string RunCopyHook(params string[] ySettings)
		{
			// Old output is removed so a stale answer is not read back; File.Delete does nothing
			// for an absent file.
			File.Delete(At("a.ANSWER"));
			File.Delete(At("a.DSR"));
			StringBuilder config = new StringBuilder("<configuration><appSettings>");
			// The base pairs come first and the test's pairs are appended. ySettings is read as
			// key, value, key, value, so it must hold an even count.
			string[] settings = new string[] { "VersionNumber", "1", "AnswerFileName", At("a.ANSWER"), "DataSetReadyFileName", At("a.DSR"),
				"SourceDirectory", At("src"), "DestinationDirectory", At("dst") };
			foreach (string[] pairs in new string[][] { settings, ySettings })
			{
				for (int i = 0; i < pairs.Length; i += 2)
				{
					config.AppendFormat("<add key=\"{0}\" value=\"{1}\" />", pairs[i], pairs[i + 1]);
				}
			}
			File.WriteAllText(At("CopyHook.config"), config.Append("</appSettings></configuration>").ToString());

			AppDomainSetup setup = new AppDomainSetup();
			// The new domain loads CopyHook.exe and its references from the test folder.
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = At("CopyHook.config");
			// A domain of its own is what lets the tool read CopyHook.config as its application
			// config.
			AppDomain domain = AppDomain.CreateDomain("CopyHook", null, setup);
			try
			{
				domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CopyHook.exe"));
			}
			finally
			{
				// Unloading in finally frees the domain even when the tool throws.
				AppDomain.Unload(domain);
			}
			// Returns null when the tool left no answer file.
			return File.Exists(At("a.ANSWER")) ? File.ReadAllText(At("a.ANSWER")) : null;
		}

		[Fact]
		public void ChecksBeforeCopyingAnswerWithAnErrorCodeAndTheDsrFile()
		{
			// With no start command configured the answer is STARTCOMMANDERROR, yet the DSR file
			// is still written with the text "DSR".
			Assert.Equal("STARTCOMMANDERROR", RunCopyHook());
			Assert.Equal("DSR", File.ReadAllText(At("a.DSR")));

			// A start command but no assemblies gives NOFILES.
			Assert.Equal("NOFILES", RunCopyHook("StartCommandFilePath", "/bin/touch"));

			string[] oneFile = { "StartCommandFilePath", "/bin/touch", "AssemblyCount", "1", "AssemblyFileName0", "CALNETEC.Common.dll" };
			// The listed file is missing from src, so the answer is ERRORFILES.
			Assert.Equal("ERRORFILES", RunCopyHook(oneFile));

			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALNETEC.Common.dll"), At("src/CALNETEC.Common.dll"));
			// Even with the file present, version 99.0 still fails the file check. Version 1.0
			// passes it, and the process check comes next.
			Assert.Equal("ERRORFILES", RunCopyHook("StartCommandFilePath", "/bin/touch", "AssemblyCount", "1",
				"AssemblyFileName0", "CALNETEC.Common.dll", "AssemblyFileVersion0", "99.0"));

			// The id is this process's id but the name does not match, so the answer is
			// ERRORPROCESS and nothing is copied.
			Assert.Equal("ERRORPROCESS", RunCopyHook("StartCommandFilePath", "/bin/touch", "AssemblyCount", "1",
				"AssemblyFileName0", "CALNETEC.Common.dll", "AssemblyFileVersion0", "1.0",
				"WaitForProcessId", Process.GetCurrentProcess().Id.ToString(), "WaitForProcessName", "NotThisProcess"));
			Assert.False(File.Exists(At("dst/CALNETEC.Common.dll")));
		}

		/// <summary>
		/// Plays the updated application: waits for the DSR file, reads the answer and ends the
		/// waited-for process, as the application in CopyHookCaller.StartCopyHook does. The restart touches the
		/// confirmation file and a marker.
		/// </summary>
		private string RunUpdate(params string[] yFiles)
		{
			// A copy of sleep under a known name lets WaitForProcessName match it.
			File.Copy("/bin/sleep", At("copyhookwait"));
			Process waited = Process.Start(At("copyhookwait"), "60");
			string answer = null;
			// touch creates both confirm and started. The test later finds only started, so
			// confirm is gone by the time the tool returns.
			string[] settings = { "StartCommandFilePath", "/bin/touch", "StartCommandParameter", At("confirm") + " " + At("started"),
				"CleanStartConfirmationFile", At("confirm"), "WaitForProcessId", waited.Id.ToString(),
				"WaitForProcessName", "copyhookwait", "AssemblyCount", yFiles.Length.ToString() };
			// Appends AssemblyFileName0, AssemblyFileName1 and so on, two entries per file.
			for (int i = 0; i < yFiles.Length; i++)
			{
				Array.Resize(ref settings, settings.Length + 2);
				settings[settings.Length - 2] = "AssemblyFileName" + i;
				settings[settings.Length - 1] = yFiles[i];
			}
			// The tool runs on its own thread because it blocks until the waited process ends.
			Thread hook = new Thread(() => answer = RunCopyHook(settings));
			hook.Start();
			// Waits up to about ten seconds for the DSR file.
			for (int i = 0; i < 200 && !File.Exists(At("a.DSR")); i++)
			{
				Thread.Sleep(50);
			}
			// By the end the answer file is gone, since answer is null. That is why the answer is
			// read at this point.
			string firstAnswer = File.ReadAllText(At("a.ANSWER"));
			// Ending the waited process lets the tool go on to copy.
			waited.Kill();
			Assert.True(hook.Join(30000));
			Assert.Null(answer);
			return firstAnswer;
		}

		[Fact]
		public void UpdateReplacesTheFilesAfterTheProcessEndsAndRestartsIt()
		{
			File.WriteAllText(At("dst/A.dll"), "old");
			File.WriteAllText(At("src/A.dll"), "new");
			Directory.CreateDirectory(At("src/de"));
			File.WriteAllText(At("src/de/B.dll"), "new B");

			// de/B.dll needs the dst/de folder, which the copy creates.
			Assert.Equal("OK", RunUpdate("A.dll", "de/B.dll"));

			Assert.Equal("new", File.ReadAllText(At("dst/A.dll")));
			Assert.Equal("new B", File.ReadAllText(At("dst/de/B.dll")));
			Assert.True(File.Exists(At("started")));
			Assert.False(File.Exists(At("confirm")));
			// After success no Backups folder remains in the test folder.
			Assert.False(Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Backups")));
		}

		[Fact]
		public void FailedCopyPutsBackTheReplacedFilesAndRestartsTheOldVersion()
		{
			File.WriteAllText(At("dst/A.dll"), "old");
			File.WriteAllText(At("src/A.dll"), "new");
			Directory.CreateDirectory(At("src/de"));
			File.WriteAllText(At("src/de/B.dll"), "new B");
			// A file named de blocks the folder that B.dll needs, so that copy fails.
			File.WriteAllText(At("dst/de"), "a file where the folder must go");

			// The answer is still OK because every check passed before copying began. A.dll is
			// then put back to "old", and the restart still runs.
			Assert.Equal("OK", RunUpdate("A.dll", "de/B.dll"));

			Assert.Equal("old", File.ReadAllText(At("dst/A.dll")));
			Assert.True(File.Exists(At("started")));
		}
	}
}
