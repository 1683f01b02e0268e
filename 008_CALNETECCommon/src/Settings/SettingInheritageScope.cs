/*
 * Declares a single-valued setting scope and a Flags mask of allowed scopes that use the same bit
 * values. Because of this, a scope cast to the mask type can be tested against an allowed set.
 */
namespace CALNETEC.Common.Settings
{
	using System;

	using System.ComponentModel;
	using System.ComponentModel.Design;

	#region [ GeltungsBereich ]

	[Serializable]
	public enum SettingInheritageScope
	{
		Undefined					= 0,
	
		Common						= 0x01,

		Mandant						= 0x02,

		User						= 0x04,

		MandantWorkstation			= 0x08,

		UserWorkstation				= 0x10
	}
	#endregion


	#region [ zugelassene Gültigkeitsbereiche ]

	/// <summary>
	/// All is 0x1F. Undefined and None are both 0, so an undefined scope matches no allowed scope
	/// when ANDed with any mask.
	/// </summary>
	[Serializable]
	[Flags()]
	public enum SettingInheritageValidScope
	{
		[Browsable(false)]
		None						= 0,

		Common						= 0x01,

		Mandant						= 0x02,

		User						= 0x04,

		MandantWorkstation			= 0x08,

		UserWorkstation				= 0x10,

		[Browsable(false)]
		All							= (Common | Mandant | User | MandantWorkstation | UserWorkstation)
	}
	#endregion
}
