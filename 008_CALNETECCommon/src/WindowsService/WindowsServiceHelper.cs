using System;
using System.ServiceProcess;
using CALNETEC.Common.WindowsService.Native;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Klasse die es ermöglicht 
	/// </summary>
	/// <example>
	/// Das vollständige Beispiel finden Sie in CheckServices:
	/// 
	/// // Angenommen wir Befinden uns in Main() einer von
	/// ServiceBase abgeleiteten :
	/// 
	/// // sb ist unsere Service-Instanz
	/// ServiceBase[] selfService = 
	///		new ServiceBase[] { sb };
	///	Ist in einem Thread der lange läuft, muss ab  und zu
	/// WindowsServiceHelper.RequestAdditionalTime ausgeführt werden
	/// </example>
	public class WindowsServiceHelper
	{
		/// <summary>
		/// Sorgt dafür, dass ein Service auf Anweisung des Service-Manager noch weiter laufen
		/// darf. Gelingt dies, so wird true zurückgegeben, ansonsten false.
		/// </summary>
		/// <param name="yService">Der eigene Servie (die Instanz von ServiceBase von der das eigene
		/// Objekt abgeleitet ist).</param>
		/// <param name="ySeconds">Die geschätzte Zeit in Sekunden die der Service-Manager warten soll,
		/// bevor er den Service terminiert.</param>
		/// <returns>True wenn die Anforderung erfolgreich war.</returns>
		public static bool RequestAdditionalTime(ServiceBase yService, int ySeconds)
		{
			// Reports the current state again with a raised check point and a new wait hint. This
			// is how a service with a pending start or stop tells the service manager it is still
			// working.
			bool bRetVal = false;

			try
			{
				// Reads ServiceBase's private fields by reflection. When the handle is zero,
				// nothing is sent and false is returned.
				IntPtr statusHandle					= (IntPtr)TypeHelper.GetFieldValue("statusHandle", typeof(ServiceBase), yService, IntPtr.Zero); 
                if (statusHandle != IntPtr.Zero)
				{
					// Status des eigenen Services besorgen
					System.Text.StringBuilder sb		= new System.Text.StringBuilder();
					object status	= TypeHelper.GetFieldValue("status", typeof(ServiceBase), yService, null);
					if ( status != null )
					{
						Type statusType							= status.GetType();
						SERVICE_STATUS serviceStatus			= new SERVICE_STATUS();

						// Alle Werte übernehmen, CheckPoint um 1 erhöhen

						object val;
						val							= TypeHelper.GetFieldValue("checkPoint", statusType, status, 1);
						sb.AppendFormat("checkPoint: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						// The check point must grow with each report; e.g. a stored 3 is sent as 4
						// and written back below, so the next call sends 5.
						serviceStatus.dwCheckPoint	= Convert.ToUInt32(val) + 1;

						val							= TypeHelper.GetFieldValue("controlsAccepted", statusType, status, 0);
						sb.AppendFormat("controlsAccepted: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						serviceStatus.dwControlsAccepted			= Convert.ToUInt32(val);

						val							= TypeHelper.GetFieldValue("currentState", statusType, status, 1);
						sb.AppendFormat("controlsAccepted: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						serviceStatus.dwCurrentState				= (SERVICE_STATE)Convert.ToUInt32(val);

						val							= TypeHelper.GetFieldValue("serviceSpecificExitCode", statusType, status, 0);
						sb.AppendFormat("serviceSpecificExitCode: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						serviceStatus.dwServiceSpecificExitCode		= Convert.ToUInt32(val);
						
						val							= TypeHelper.GetFieldValue("serviceType", statusType, status, 0);
						sb.AppendFormat("serviceSpecificExitCode: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						serviceStatus.dwServiceType					= (SERVICE_TYPES)Convert.ToUInt32(val);

						val							= TypeHelper.GetFieldValue("win32ExitCode", statusType, status, 0);
						sb.AppendFormat("serviceSpecificExitCode: {0} {1}", val, val != null ? val.GetType().FullName : "<null>" );
						serviceStatus.dwWin32ExitCode				= Convert.ToUInt32(val);

						// Ergebnisse
						TypeHelper.SetFieldValue("checkPoint", statusType, status, Convert.ToInt32(serviceStatus.dwCheckPoint) );
						TypeHelper.SetFieldValue("status", typeof(ServiceBase), yService, status);
						// A negative ySeconds makes Convert.ToUInt32 throw. The exception is
						// caught below, and false is returned.
						serviceStatus.dwWaitHint					= Convert.ToUInt32(ySeconds) * 1000;

						// Setzen 
						bRetVal = WindowsServiceAPI.SetServiceStatus(statusHandle, ref serviceStatus);
					}
				}
			}
			catch(Exception ex)
			{
				// Reflection and conversion failures are traced and reported as false instead of
				// thrown.
				DebugLogE.WriteLine("Fehler:\r\n{0}", new Exceptions.ExceptionInfo(ex) );
			}

			return bRetVal;
		}
	}
}
