using System;
using System.ServiceProcess;

namespace CoreService
{
	/// <summary>
	/// ServiceProcessInstaller für den RemoteServiceInstaller: hält das Konto des Dienstes und den
	/// Rechner (MachineName), auf dem er installiert wird ("." = lokal). Der RemoteServiceInstaller
	/// übernimmt das Konto von diesem Geschwister-Installer.
	/// </summary>
	public class RemoteServiceProcessInstaller : ServiceProcessInstaller
	{
		private string _machineName = ".";

		/// <summary>
		/// Rechner, auf dem der Service installiert wird ("." = lokal)
		/// </summary>
		public string MachineName
		{
			get { return _machineName; }
			set { _machineName = value; }
		}
	}
}
