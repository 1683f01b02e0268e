namespace CALNETEC.Common.WCF
{
	using System;
	using System.Security.Principal;

	using Exceptions;
	using Net;


	#region [ Klassendeklaration ]

	#region [Delegatendeklarationen...]

	/// <summary>
	/// GET is 1 and POST 2; no member is 0, so default(PELMETRAWebClientDownloadMethod) has no name.
	/// </summary>
	[Serializable]
	public enum PELMETRAWebClientDownloadMethod
	{
		GET = 1,
		POST
	}

	public delegate void PELMETRADownloadDataCompletedEventHandler(object sender, PELMETRADownloadDataCompletedEventArgs yArgs);

	public delegate void PELMETRADownloadProgressChangedEventHandler(object sender, PELMETRADownloadProgressChangedEventArgs yArgs);

	#endregion


	#endregion
}
