namespace CALNETEC.Common.Net
{
	using System ;

	/// <summary>
	/// Another bit setting. <br/>
	/// As per: http://msdn.microsoft.com/en-us/library/xe0c2357(VS.80).aspx<br/>
	/// </summary>
	[Serializable, Flags]
	public enum GCCollectorOptions
	{
		/// <summary>
		/// None (0) adds no option. Flags combine: LOHCompaction | Blocking is 3, asking for large
		/// object heap compaction and a blocking collection in one call.
		/// </summary>
		None = 0,
		/// <summary>
		/// By setting that bit you can set that Garbage Collector will not only perform 
		/// collection of Generation 0, Generation 1 and Generation 2, but also 
		/// perform compaction of Large Object Heap (LOH) which is not compacted 
		/// by default by Garbage Collector.
		/// </summary>
		LOHCompaction = 1,
		/// <summary>
		/// By setting that bit you can choose between asynchronous and synchronous 
		/// memory cleanup by Garbage Collector. Asynchronous collection can be caused 
		/// mainly by non deterministic Finalizers which can extend to run for some time 
		/// after this garbage collection was finished. Please notice that synchronous 
		/// memory free can be blocked by broken finalizers too.
		/// </summary>
		Blocking = 2,
	}
}
