/*
 * Lists serializable result codes. Undefined is declared first, so it equals zero and is the value
 * an unassigned field of this enum holds.
 */
using System;
using System.Xml.Serialization;

using CALNETEC;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Globalization.Remoting;
using CALNETEC.Environment;
using CALNETEC.Environment.Data;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
	#region CoreServiceInstallerResult
	[Serializable]
	public enum CoreServiceInstallerResult
	{
		Undefined,
		OK,
		Error,
		ErrorRetry
	}
	#endregion
}
