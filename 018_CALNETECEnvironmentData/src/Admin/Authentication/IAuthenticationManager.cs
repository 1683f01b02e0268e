/*
 * Declares the authentication services: checking a user's identity by name with password or hash,
 * by Windows SID, or by two codes; checking a core's authenticity against a signed message; and
 * looking up workstations and the mandants open to a Windows SID. LoginIsPossible and
 * LoginNotPossibleReason report whether login is possible, and an external reason can be set and
 * cleared through the last two methods.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using static CALNETEC.Common.Crypt;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Data.Admin.Authentication
{
	public interface IAuthenticationManager
	{
        /// <summary>
        /// The caller passes the wrong-attempt limit with each check.
        /// </summary>
        CheckUserIdentityResult CheckUserIdentityAdvanced(
            string yUsername,
            string yPassWordOrHash,
            SecurityPasswortTransport yPWTransport,
            SecurityLayerType yLayer,
            int yMaximumWrongAttemptCount, 
            ExceptionListener yListener);

        bool UserAllowedLogin(Guid yUserId, Guid yMandantId, SecurityLayerType yLayer);

		bool CheckCoreAuthenticity(CoreCredentials yCoreCredentials, SignedMessage ySignedMessage); 
		string GetCoreParole(CoreCredentials yCoreCredentials);

		WorkstationInfo GetWorkstationInfoFromId(Guid yWSId);

		Guid GetWorkstationIdFromHostName(string yWorkstationHostName, ExceptionListener yListener);
		MandantenInfo[] GetPossibleMandantenByWindowsSID(string ySID, string yLanguageCulture, SecurityLayerType yLayer, ExceptionListener yListener);
		
		CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(string ySID, ExceptionListener yListener);


		WorkstationInfo[] GetWorkstationInfos();
		Guid CheckUserIdentitySupportgefuehrt(string yCode1, string yCode2, ExceptionListener yListener);
		bool ValidateSupportgefuehrt(string yCode1, string yCode2);


		bool LoginIsPossible{get;}
		string LoginNotPossibleReason{get;}
		void SetExternalReasonNotPossible(string yReason);
		void ClearExternalReasonNotPossible();
	}
}
