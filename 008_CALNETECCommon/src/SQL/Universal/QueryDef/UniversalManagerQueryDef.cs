/*
 * Defines serializable option enums for query definitions: a capability bit mask, numbered join
 * types and table lock hint levels.
 */
namespace CALNETEC.Common.SQL.Universal.QueryDef
{

	using System;

	#region [ Fähigkeiten ]

	[Serializable]
	[Flags]
	public enum UMQDCapabilities
	{
		None					= 0,

		SQLFulltextSearch		= 0x01,

		All						= 0x0FFFFFFF
	}
	#endregion


	#region [ Join-Typen ]

	[Serializable]
	public enum UMQDJoinType
	{
		Inner					= 0,

		Left					= 1,

		Right					= 2,

		Full					= 3
	}
	#endregion


	#region [ Tabellen-Sperrhinweise ]

	/// <summary>
	/// Minimal and NoHint share 0, and XLock and Maximal share 5, so ToString on either value may
	/// return either name.
	/// </summary>
	[Serializable]
	public enum UMQDTableLockHint
	{
		Minimal					= 0,

		NoHint					= 0,

		ReadUncommitted			= 1,

		ReadCommitted			= 2,

		RepeatableRead			= 3,

		Serializable			= 4,

		XLock					= 5,

		Maximal					= 5
	}
	#endregion
}
