using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data
{
    /// <summary>
    /// MandantImageManager
    /// Registriert Logos der zugehörigen Mandanten in der CoreClientConfiguration.
    /// </summary>
	public interface IMandantImageManager
	{
		/// <summary>
		/// Takes a session id for the change; reading needs only the client id.
		/// </summary>
		bool SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes);
		bool SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes, string yImageURL);

		byte[] GetImageForMandant(Guid yMandantID);
		string GetImageURLForMandant(Guid yMandantID);
	}
}
