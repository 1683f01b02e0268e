using System;
using System.Runtime.Remoting;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Hilfen rund um .NET-Remoting.
	/// </summary>
	public static class RemotingUtilities
	{
		/// <summary>
		/// Log-Kanal für die Remoting-Ausgaben.
		/// </summary>
		public static readonly DebugLog.LogChannel LogChannelRemoting = DebugLog.LogChannel.GetLogChannel("Remoting");

		/// <summary>
		/// True, wenn yObject in der AppDomain des Aufrufers lebt und nicht über einen Remoting-Proxy erreicht wird.
		/// </summary>
		public static bool IsAppDomainNative(object yObject)
		{
			return !RemotingServices.IsTransparentProxy(yObject);
		}
	}
}
