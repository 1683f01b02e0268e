/*
 * Defines RequestForString, a serializable parameterless callback type whose invocation returns a
 * string.
 */
using System;
using System.Security.Policy;
using System.Runtime.Remoting;
using CALNETEC.Common;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Globalization;

namespace CALNETEC.CoreAdmin
{
	[Serializable]
	public delegate string RequestForString();
}
