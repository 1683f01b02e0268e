using System;
using System.Security.Principal;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using static CALNETEC.Common.Crypt;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Authentication;

namespace CALNETEC.Environment.Data.CACore
{
	/// <summary>
	/// Interface for an provider of the own credentials.
	/// </summary>
	public interface ICoreCredentialsProvider
	{
		/// <summary>
		/// The Credentials of the own core.
		/// </summary>
		CoreCredentials MyOwnCredentials { get; }
	}
}
