using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// States whether an XmlPath uses the default StartingPath (Relative) or none (absolute).
	/// </summary>
	[Serializable]
	public enum XmlPathType
	{
		Relative,
		AbsolutePath,
		/// <summary>
		/// Another name for AbsolutePath.
		/// </summary>
		Absolut = AbsolutePath
	}
}
