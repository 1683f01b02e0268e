#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	/// <summary>
	/// LeaveColorChanged and LeaveColorUnChanged are separate bits, so both can be set at once.
	/// Callers should set only one.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRAGenderingOptions {
		None				= 0x0000,
		Final				= 0x0001,
		LeaveColorChanged	= 0x0002,
		LeaveColorUnChanged	= 0x0004,
	}

	[Serializable]
	[Flags]
	public enum PELMETRAStringSearchFlags {
		/// <summary>
		/// None, StartsWith and CaseInsensitive are all 0, so they are the defaults and HasFlag
		/// with any of them is always true. Test for Contains and CaseSensitive instead.
		/// </summary>
		None			= 0x0000,
		StartsWith		= 0x0000,
		CaseInsensitive	= 0x0000,
		Contains		= 0x0001,
		CaseSensitive	= 0x0002,
		/// <summary>
		/// Standard is 0: a starts-with search that ignores case.
		/// </summary>
		Standard		= StartsWith | CaseInsensitive,
	}

	/// <summary>
	/// Flags zur Bestimmung des Genus eines Terms.
	/// </summary>
	[Serializable]
	public enum PELMETRATermSex {
		/// <summary>Aktivität ist männlich.</summary>
		Male		= 0,

		/// <summary>Aktivität ist weiblich.</summary>
		Female		= 1,

		/// <summary>Aktivität ist geschlechtsneutral.</summary>
		UniSex		= 2, 
	}

	/// <summary>
	/// Flags zur Bestimmung des Numerus eines Terms.
	/// </summary>
	[Serializable]
	public enum PELMETRATermNumber {
		/// <summary>Aktivität ist im Singular.</summary>
		Singular	= 0,

		/// <summary>Aktivität ist im Plural.</summary>
		Plural		= 1,
	}

	/// <summary>
	/// Bit flags for where a term is visible. All is 0xf and covers all four scopes, so a new scope
	/// bit must also be added to All.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRATermScopeType {
		None		= 0x0000,
		Local		= 0x0001,
		Inherited	= 0x0002,
		Published	= 0x0004,
		Public		= 0x0008,
		All			= 0x000f,
	}

}
