/*
 * Console driver for CopyHookCaller. Without arguments, it calls StartCopyHook with a fixed
 * executable path, two assembly names and a source directory, then prints OK or ERROR. With
 * arguments, it writes CleanStart to the file named by the first argument and waits for Enter.
 */
using System;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CopyHook.Test
{
	/// <summary>
	/// CopyHookCallerTest
	/// </summary>
	public class TestForCopyHookCaller
	{
		public static void Main(string[] args)
		{
			bool cleanStart = false;
			if (args.Length != 0)
			{
				// Beim Start noch Argumente drin = CleanStart
				Console.WriteLine("Ich wurde gerade mit Parameter gestartet...");
				string startConfiguration = args[0];

				try
				{
					StreamWriter sw = File.CreateText(startConfiguration);
					sw.WriteLine("CleanStart");
					sw.Close();
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine("Fehler beim Erzeugen des CleanStartFiles:\r\n" + new ExceptionInfo(ex));
				}

				cleanStart = true;
			}

			if (!cleanStart)
			{
				Console.WriteLine("Starte jetzt CopyHook.");
				ExceptionListener listener = new ExceptionListener("CopyHookStart");
					// The assembly names are relative, so FillInAssemblyInfos looks for them in
					// the current working directory.
					if (CopyHookCaller.StartCopyHook
					(
						@"S:\compiled\ProjekteEngine\CopyHook\CopyHook.exe",
						new String[]
						{
							"CALNETEC.Common.dll",
							"CALNETEC.CopyHook.exe"
						}, 
						@"Y:\Referenz", listener))
				{
					Console.WriteLine("CopyHook OK");
				}
				else
				{
					Console.WriteLine("CopyHook ERROR");
				}
			}
			else
			{
				Console.WriteLine("CopyHook wird nicht gestartet.");
				Console.ReadLine();
			}
		}
	}
}
