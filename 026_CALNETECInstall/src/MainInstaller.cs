/*
 * Hooks a custom dialog into the standard .NET installer pipeline. Install reads TARGETDIR and
 * INSTALLATIONTYPE from the setup context, passes itself to the dialog so it can read these
 * values, and aborts with an exception unless the dialog returns OK. The other installer phases
 * just delegate to the base class.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration.Install;

namespace CALNETEC.Install
{
	[RunInstaller(true)]
	public class MainInstaller : Installer
	{
		private string _targetDirectory = string.Empty;
		/// <summary>
		/// Holds 1 until Install parses INSTALLATIONTYPE.
		/// </summary>
		private int _installType		= 1;

		public MainInstaller()
		{
		}

		/// <summary>
		/// Zugriff auf Property TargetDirectory
		/// </summary>
		public string TargetDirectory
		{
			get { return _targetDirectory; }
		}

		/// <summary>
		/// Zugriff auf Installationstyp
		/// </summary>
		public int InstallType
		{
			get { return _installType; }
		}
		
		public override void Install(System.Collections.IDictionary stateSaver)
		{
			FormCALNETECInstaller installForm	= null;
			try
			{
				installForm						= new FormCALNETECInstaller();
				// get TARGETDIR
				this._targetDirectory			= this.Context.Parameters["TARGETDIR"];
				// get INSTALLATIONTYPE
				string instType					= this.Context.Parameters["INSTALLATIONTYPE"];
				// int.Parse throws on a missing or non-numeric parameter. The catch then discards
				// the dialog, and Install reports a setup-information error.
				this._installType				= int.Parse(instType);
				// set MainInstaller
                installForm.MainInstaller		= this;
			}
			catch
			{
				installForm							= null;
			}

			// show up dialog
			if (installForm != null
				&& (installForm.ShowDialog() != DialogResult.OK))
			{
				throw new System.SystemException("Die Installation wurde durch den Benutzer abgebrochen.");
			}
			// Abfrage beendet Installation, wenn beim Vorbereiten des Dialogs ein Fehler auftritt
            if (installForm == null)
			{
				throw new System.SystemException("Fehler beim Abfragen der Setup-Informationen.");
			}
			// The base installation steps run only after the user confirmed the dialog with OK.
			base.Install(stateSaver);
		}
		
		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);
		}
		
		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);
		}
		
		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			base.Uninstall (savedState);
		}
	}
}
