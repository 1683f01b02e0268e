using System;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Ueber dieses Interface ist es moeglich, die Eigenschaften der einzelnen
	/// Mandanten zu erfragen. Die fuer das Bilden von Lizenzschluesseln und
	/// das Codieren derselbigen noetigen Daten werden davon getrennt in der 
	/// Klasse LizenenverwaltungHelper angeboten.
	/// </summary>
	public interface ILizenzReader
	{
		//Liefert alle vorhandenen (also welche mit gesetzter Aktiv-Properte). Wenn übertragen
		//auch noch gleich lokalisierte MandantenInfos. Z.B. notwendig für Login.
		MandantenInfo[] GetAvailableMandanten(string yLanguageCulture);

		/// <summary>
		/// Per-client application and client info, looked up by client id.
		/// </summary>
		ApplicationInfo GetApplicationInfo(Guid yMandantenId);

		MandantenInfo GetMandantenInfo(Guid yMandantenId);

        LizenzHolder[] GetLizenzHolders();

		/// <summary>
		/// Holder by id or by name; errors go to the listener.
		/// </summary>
		LizenzHolder GetLizenzHolder(Guid yID, ExceptionListener yListener);

		LizenzHolder GetLizenzHolder(string yName, ExceptionListener yListener);
		
		
		//Fragt die Zuordnungen für einen Lizenznehmer ab.
		LizenzAssignment[] GetLizenzAssignments(Guid yHolderID);

		//Fragt die Zuordnung einer Zuprüfenden Lizenz(nehmer) zu einem Server mit seinen Lizenzpunkten ab.
		//Null wenn nicht vorhanden, wenn in DB mehrmals vorhanden, dann die erste die gefunden wird.
		LizenzAssignment GetLizenzAssignment(Guid yLizenzAssigmentID);

		/// <summary>
		/// Assignment for one holder and item pair.
		/// </summary>
		LizenzAssignment GetLizenzAssignment(LizenzHolder yHolder, LizenzItem yItem);
		
		// liefert kompletten Text des Lizenzschlüssles als Zeichenfolge
		string GetLizenzText(int yVerboseLevel);

		//prüft ob ein Lizenzschlüssel ausreichend ist
		bool HasAnyLizenz(Guid[] yLizenzItemIDs);
	}
}
