using System;
using System.Configuration.Install;
using System.Collections;
using System.Diagnostics;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Klasse die es einem ermöglicht einen Windows Service unter Angabe
	/// dessen Namens und des Rechners (local oder remote) zu deinstallieren
	/// </summary>
	public class WindowsServiceUninstaller
	{
		/// <summary>
		/// Private Unterklasse mit der deinstalliert wird
		/// </summary>
		private class WindowsServiceUninstallInstaller : Installer
		{
			private RemoteServiceInstaller				_serviceInstaller = null;

			public WindowsServiceUninstallInstaller( string yServiceName, string yMachineName )
			{
				// A context without a log file or arguments, set so the base Installer methods
				// have a context to use.
				this.Context = new InstallContext(null, null);				
				
				// Echten ServiceInstaller erzeugen
				_serviceInstaller = new RemoteServiceInstaller();
				// The machine name is copied only when it names another computer. Empty, blank or
				// "." keep the installer's default.
				_serviceInstaller.ServiceName = yServiceName;

				// Rechner übernehmen falls anderer ...
				if (!StringHelpers.IsNullOrEmptyTrimmed(yMachineName)
					&& yMachineName.Trim() != ".")
					_serviceInstaller.MachineName = yMachineName;

				this.Installers.Add( _serviceInstaller );
			}

			public override void Uninstall(IDictionary savedState)
			{
				// Without an event log, errors propagate to the caller, and DeinstallService
				// relies on this to report failure.
				Uninstall(savedState, null);
			}
			
			/// <summary>
			/// savedState is not used. A state tree built from the installer hierarchy replaces it.
			/// </summary>
			public void Uninstall(IDictionary savedState, EventLog yEventLog)
			{
				// Default-Code stammt von http://support.microsoft.com/default.aspx?scid=KB;en-us;Q324354

				// Deinstallation starten --> erzeugt leeren Context (ist normalerweise der Fall)
				IDictionary hashState = CreateStateFromInstaller(this);
                
				try
				{
					// Deinstallieren
					base.Uninstall( hashState );
				}
				catch(Exception ex) 
				{
					// With an event log, the error is written there and swallowed, so the caller
					// sees success.
					if ( yEventLog != null )
					{
						yEventLog.WriteEntry(
							string.Format("WindowsServiceUninstaller: Fehler beim Deinstallieren von Service \"{0}\": {1}", this._serviceInstaller.ServiceName, new ExceptionInfo(ex)),
							EventLogEntryType.Error );
					}
					else
						throw;
				}
			}

			/// <summary>
			/// Erzeugt aus einem Installer einen leeren Context, welchen man benötigt um ihn zu
			/// deinstallieren.
			/// </summary>
			/// <param name="yInstaller"></param>
			/// <returns></returns>
			private IDictionary CreateStateFromInstaller(Installer yInstaller)
			{
				// Builds one nested empty state per child installer under the key the base
				// Installer reads for nested states. For example, one child gives {
				// _reserved_nestedSavedStates: [ { _reserved_nestedSavedStates: [] } ] }.
				IDictionary dictionary = new Hashtable();

				ArrayList array = new ArrayList();
				foreach ( Installer installer in yInstaller.Installers )
				{
					IDictionary dict = CreateStateFromInstaller(installer);
					array.Add(dict);
				}

				Hashtable[] hashtableArray = new Hashtable[0];
				if ( array.Count > 0 )
					hashtableArray = (Hashtable[])array.ToArray( typeof(Hashtable) );

				dictionary["_reserved_nestedSavedStates"] = hashtableArray;

				return dictionary;
			}
		}

		/// <summary>
		/// Deinstalliert einen Service anahand des Service-Namens auf dem gewünschtenen Computer (remote).
		/// </summary>
		/// <param name="yServiceName"></param>
		/// <param name="yMachineName"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public static bool DeinstallService( string yServiceName, string yMachineName, ExceptionListener yListener )
		{
			// Returns false and adds the exception to yListener when uninstalling throws;
			// yListener must not be null then.
			bool bUninstalled = false;
			WindowsServiceUninstallInstaller wsInstaller = new WindowsServiceUninstallInstaller( yServiceName, yMachineName );

			try
			{
				wsInstaller.Uninstall(null);
				bUninstalled = true;
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo( new ExceptionInfo( ex ) );
			}

			return bUninstalled;
		}
	}
}
