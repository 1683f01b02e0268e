using System;
using System.Diagnostics.CodeAnalysis;


using CALNETEC.Common.Zip.Compression;

namespace CALNETEC.Common.Zip.Compression
{
	/// <summary>
	/// Strategies of the deflate algorithm described in RFC 1951.
	/// </summary>
	[Serializable]
	public enum DeflateStrategy
	{
		/// <summary>
		/// The default strategy is probably best for normal data.
		/// </summary>
		Default = 0,
		/// <summary>
		/// The filtered strategy is intended to be used for data produced by a
		/// filter (or predictor).  Filtered data consists mostly of small
		/// values with a somewhat random distribution.  In this case, the
		/// compression algorithm is tuned to compress them better.  The effect
		/// of filtered is a bit mix between Huffman coding and Default.
		/// </summary>
		Filtered = 1,
		/// <summary>
		/// The Huffman only strategy only uses Huffman coding and no
		/// compression.  This strategy is only useful for compressing data
		/// which has already been compressed.
		/// </summary>
		HuffmanOnly = 2
	}
}
