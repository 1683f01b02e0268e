using System;
using System.Diagnostics.CodeAnalysis;

namespace CALNETEC.Common.Zip
{
	/// <summary>
	/// Deflate compression method
	/// </summary>
	[Serializable]
	public enum CompressionMethod
	{
		/// <summary>
		/// Stored - as-is
		/// </summary>
		Stored = 0,

		/// <summary>
		/// Deflated
		/// </summary>
		Deflated = 8
	}
}
