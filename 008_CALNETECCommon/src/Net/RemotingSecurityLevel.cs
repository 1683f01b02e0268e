/*
 * A serializable enum with two levels: None as 0 and Secure as 1.
 */
using System;
using System.Net.Sockets;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
	[Serializable]
	public enum RemotingSecurityLevel
	{
		None = 0,
		Secure = 1
	}
}
