namespace CALNETEC.Common.IFilters
{
	using System.Runtime.InteropServices ;

	/// <summary>
	/// Chunk description returned by IFilter.GetChunk; field order and sizes mirror the native struct.
	/// </summary>
	[StructLayout ( LayoutKind.Sequential )]
	internal struct STAT_CHUNK
	{
		public int idChunk ;
		public CHUNK_BREAKTYPE breakType ;
		public CHUNKSTATE flags ;
		public int locale ;
		public FULLPROPSPEC attribute ;
		public int idChunkSource ;
		public int cwcStartSource ;
		public int cwcLenSource ;
	}
}
