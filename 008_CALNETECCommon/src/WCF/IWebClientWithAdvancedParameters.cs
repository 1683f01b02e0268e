/*
 * Declares get-only request and last-response header collections with a reset method. It also
 * declares settable overrides for HTTP 1.0 and for the 100-Continue handshake, plus a flag with
 * user name and password for preauthentication.
 */
using System.Net;

namespace CALNETEC.Common.WCF
{
	#region [ Interface(s) ]

	/// <summary>
	/// Schnittstellentyp für die leichte Konfiguration der PELMETRAWebClientEx-Instanz(en)
	/// bzw. deren webspezifischen Header-Verhaltens
	/// </summary>
	public interface IWebClientWithAdvancedParameters
	{
		#region [ Request-/ResponseHeader-Parametrisierung ]

		/// <summary>
		/// Has no setter, so callers change the returned collection itself rather than replacing
		/// it.
		/// </summary>
		WebHeaderCollection RequestHttpHeaders
		{
			get; 
		}

		WebHeaderCollection LastResponseHttpHeaders
		{
			get;
		}

		void ResetLastResponseHttpHeaders();

		#endregion


		#region [ Server-kompatibilitäts-relevante Konfigurationen ]

		bool OverrideUseHttp10
		{
			get;
			set;
		}

		bool OverridePrevent100Continue
		{
			get;
			set;
		}

		#endregion

		#region [ Windows-Authenfizierungs-spezifische Parameter ]

		bool UseRealPreAuthentication
		{
			get;
			set;
		}

		string RealPreAuthenticationUserName
		{
			get;
			set;
		}

		string RealPreAuthenticationPassWord
		{
			get;
			set;
		}

		#endregion
	}
	#endregion
}
