/*
 * Defines a serializable parameterless callback type that returns a CAServiceRunTimeEnvironment.
 */
using System;
using System.Security.Policy;
using System.Runtime.Remoting;

namespace CALNETEC.CoreAdmin
{
	[Serializable]
	public delegate CAServiceRunTimeEnvironment CAServiceRunTimeEnvironmentTellDelegate();
}
