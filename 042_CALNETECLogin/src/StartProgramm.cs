using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using CALNETEC.CAClient.Remoting.Login.Batch;
using CALNETEC.Common;
using CALNETEC.Common.BelbeDorJSON;
using CALNETEC.CopyHook;

namespace CALNETEC.Login
{
	/// <summary>
	/// Start des Login-Programmes: eine übergebene Datei wird an eine laufende Instanz zum Öffnen
	/// gegeben, sonst wird angemeldet und die Clients werden gestartet, solange DoRepeatLogin es verlangt.
	/// </summary>
	public class StartProgramm
	{
		public static string[] _startingArgs = new string[0];
		public static string _myOwnStartExeFile = "";
		/// <summary>
		/// Setzt das Login nach einer Serverauswahl, damit die Anmeldung neu läuft.
		/// </summary>
		public static bool DoRepeatLogin = false;
		public static bool DefaultUseCompatibleTextRendering = false;
		public static MainForm _MainForm = null;
		public static MainLogin _MainLogin = null;

		[STAThread]
		public static void Main(string[] yArgs)
		{
			AssemblyResolveHelper.LinkHandleUnhandledExceptions();
			_startingArgs = yArgs;
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			if (entryAssembly != null)
			{
				_myOwnStartExeFile = entryAssembly.Location;
			}
			CopyHookCaller.InterpreteParameters(yArgs);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(DefaultUseCompatibleTextRendering);

			// Gestartet mit einer Datei (z.B. über die Dateizuordnung): an ein laufendes Login übergeben.
			if (yArgs.Length == 1 && File.Exists(yArgs[0]))
			{
				bool isJsonFile = string.Compare(Path.GetExtension(yArgs[0]).TrimStart('.'), JSONReaderProxy.CALNETEC_JSON_FILE_EXTENSION, true) == 0;
				Application.Run(new FrmHandleFileOpen(yArgs[0], isJsonFile));
				return;
			}

			do
			{
				DoRepeatLogin = false;
				_MainLogin = new MainLogin();
				_MainForm = new MainForm();
				_MainLogin.MainFormTitleChanged += new EventHandler(MainLogin_MainFormTitleChanged);
				Application.Run(_MainForm);
				_MainLogin.DoUnloadAllAppDomains();
				_MainLogin.PerformShutDown();
			}
			while (DoRepeatLogin);
		}

		/// <summary>
		/// Meldet an (mit dem BatchFile des Aufrufs, sonst im Dialog) und startet die Clients.
		/// </summary>
		/// <returns>Anzahl der gestarteten Clients</returns>
		public static int ShowLoginAndStartClients(Form yShowInForm)
		{
			// Wie im Client (CoreClientBase.LoginBatchFile): ein nicht ladbares BatchFile bleibt ungeladen, also interaktiv.
			LoginBatchFile batchFile = new LoginBatchFile();
			try
			{
				if (CopyHookCaller.BatchFileName != "")
				{
					batchFile.Load(CopyHookCaller.BatchFileName);
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Laden des Login-Batches:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			_MainLogin.Interactive = !batchFile.IsValid || batchFile.Interactive;
			MainLogin.ResultInfo result = _MainLogin.DoLogin(yShowInForm, batchFile);
			if (result.Result != MainLogin.Result.LoginOk)
			{
				return 0;
			}
			return _MainLogin.StartUpApplication(result, batchFile);
		}

		public static void HideMainform()
		{
			if (_MainForm != null)
			{
				_MainForm.Hide();
			}
		}

		/// <summary>
		/// Liegt neben dem Login eine CALNETEC.ico, ersetzt sie das CALNETEC-Symbol der Fenster.
		/// </summary>
		public static void TryReplaceCALNETECIcon()
		{
			try
			{
				string iconFile = Path.Combine(Path.GetDirectoryName(_myOwnStartExeFile), "CALNETEC.ico");
				if (File.Exists(iconFile))
				{
					FormWithIcon.CALNETECIcon = new Icon(iconFile);
					if (_MainForm != null)
					{
						_MainForm.Icon = FormWithIcon.CALNETECIcon;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Das CALNETEC-Symbol konnte nicht ersetzt werden:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}

		private static void MainLogin_MainFormTitleChanged(object ySender, EventArgs yArgs)
		{
			_MainForm.HandleMainFormTitleChanged(_MainLogin.MainFormTitle);
		}
	}
}
