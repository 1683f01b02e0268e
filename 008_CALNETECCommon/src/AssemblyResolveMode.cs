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
		/// These are flags and combine bitwise. MajorMinorBuildRevision, BinaryFile and Error name the callers'
		/// intent (exact version, image from the provider, server side) and change nothing in the lookup.
		/// </summary>
		MajorMinorBuildRevision				= 1,
		DontPreferLoadFullNameDirect		= 2,
		DontPreferLoadPartialNameDirect		= 4,
		BinaryFile							= 8,
		Error								= 16
	}
}
