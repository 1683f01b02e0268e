using System;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.Admin.WebService
{
	/// <summary>
	/// Interface for the <see cref="IRemoteManager"/> of the webserviceanchor.
	/// </summary>
	public interface IWebServiceAnchor : IRemoteManager
	{

		/// <summary>
		/// Validiert die gegebenen Anmeldenamen am AdmIS2000.
		/// </summary>
		/// <param name="yUserName">Der Anmeldename.</param>
		/// <param name="yPassword">Das unverschluesselte Passwort.</param>
		/// <param name="yCalledWebService">Dem zu prüfende WebService.</param>
		/// <returns>Gültig oder nicht gültig?</returns>
		bool ValidateUserNamePasswordWebServiceTransport(string yUserName, string yPassword, WebServiceInfo yCalledWebService);

		/// <summary>
		/// Liefert die aktuell zu hostenden Webservices.
		/// </summary>
		/// <returns></returns>
		WebServiceInfo[] GetWSIsToHost();
	}

	/// <summary>
	/// Gives access to the web service anchor.
	/// </summary>
	public interface IWebServiceAnchorProvider
	{
		IWebServiceAnchor WebServiceAnchor { get; }
	}
}
