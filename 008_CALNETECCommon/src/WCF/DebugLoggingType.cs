/*
 * Flags for debug logging targets; DebugLog and MessageFiles combine to 0x3 to enable both.
 */
namespace CALNETEC.Common.WCF
{
	using System;

	using CALNETEC.Common.Net;



	#region [ DebugLoggingType ]

	[Serializable]
	[Flags]
	public enum DebugLoggingType
	{
		None			= 0,
	
		DebugLog		= 0x1,

		MessageFiles	= 0x2
	}
	#endregion
}
