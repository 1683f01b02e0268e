using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Vorbereitung auf .NET 2.0 Bindung an die Versionsnummern.
	/// https://msdn2.microsoft.com/en-us/library/ms227676.aspx
	/// </summary>
	[global::System.Serializable]
	[global::System.Flags()]
	public enum AssemblyResolveMode
	{
		None								= 0,		//dont change anything
		/// <summary>
		/// These are flags and combine bitwise. The value 1 is not assigned to any member.
		/// </summary>
		DontPreferLoadFullNameDirect		= 2,
		DontPreferLoadPartialNameDirect		= 4
	}
}
