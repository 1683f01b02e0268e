using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.WebSites
{
	/// <summary>
	/// Interface für die Verwaltung aller WebSites. Natürlich müssen dort die passenden
	/// Sicherheitsmechanismen eingebaut sein.
	/// </summary>
	public interface IE2KWebSiteManager
    {
		/// <summary>
		/// Setzt die Parameter einer WebSite.
		/// </summary>
		/// <param name="yWS">Die neuen Parameter - ist die ID dabei unbekannt und der SiteName bekannt, 
		/// wird die ID des vorhandenen gesetzt und angelegt/verändert werden.</param>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns>Erfolgreich?</returns>
		bool SetWebSite(Guid ySessionID, PELMETRAWebSite yWS, ExceptionListener yListener);
		/// <summary>
		/// Liefert eine <see cref="PELMETRAWebSite"/> zu gegebener ID.
		/// </summary>
		/// <param name="yWSID">Die ID, nach der gesucht werden soll.</param>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns></returns>
        PELMETRAWebSite GetWebSite(Guid yWSID, ExceptionListener yListener);
		/// <summary>
		/// Liefert alle WebSites.
		/// </summary>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns></returns>
		PELMETRAWebSite[] GetAllWebSites(ExceptionListener yListener);
		/// <summary>
		/// Entfernt eine WebSite von der Liste der installierten WebsAnwendungen.
		/// </summary>
		/// <param name="yWSID">Die ID der WebSIte.</param>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns>Gibt an, ob dies erfolgreich durchgeführt wurde.</returns>
		bool RemoveWebSite(Guid ySessionID, Guid yWSID, ExceptionListener yListener);
    }

	/// <summary>
	/// Gives access to the web site manager.
	/// </summary>
	public interface IE2KWebSiteManagerProvider
	{
		IE2KWebSiteManager WebSiteManager { get; }
	}
}
