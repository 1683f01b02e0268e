/*
 * Data contract returned after an initial session login attempt. It carries the result type from
 * the remoting login layer, a text reason and the session ID. It is a plain property bag: the
 * constructor stores its arguments, and the setters let the serializer and callers change them.
 */
using System;
using System.Runtime.Serialization;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSLoginResult

	/// <summary>
	/// Haltet Informationen über das Ergebnis eines Verbindungsversuchs mit der Engine über des WebServiceServer.
	/// </summary>
	[Serializable]
	[DataContract(Name="WSLoginResult", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt das Ergebnis einer initialen Sitzungsanmeldung beim Hauptdienst/Portal dar. Beschreibt auch Verzögerungen.")]
	public class WSLoginResult
	{
		private CAClient.Remoting.Login.Result.LoginResultType _resultType;
		/// <summary>
		/// The empty Guid and empty reason are overwritten by the constructor. A null yReason is
		/// therefore stored as null, not as "".
		/// </summary>
		private Guid _sessionID = Guid.Empty;
		private string _reason = "";

		#region Constructors

		public WSLoginResult(CAClient.Remoting.Login.Result.LoginResultType yResult, string yReason, Guid ySessionID)
		{
			this._resultType = yResult;
			this._reason = yReason;
			this._sessionID = ySessionID;
		}

		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Der Erfolg der Anmeldung als Enumeration."), DataMember(Name="ResultType")]
		public CAClient.Remoting.Login.Result.LoginResultType ResultType 
		{
			get { return _resultType; }
			set { _resultType=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Die ID der angemeldeten Session, wenn die Anmeldung erfolgreich war."), DataMember(Name="SessionID")]
		public Guid SessionID 
		{
			get { return _sessionID; }
			set { _sessionID=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Der (textuelle) Grund, wieso die Anmeldung nicht funktionierte."), DataMember(Name="Reason")]
		public string Reason 
		{
			get { return _reason; }
			set { _reason=value; }
		}

		#endregion
}

	#endregion
}
