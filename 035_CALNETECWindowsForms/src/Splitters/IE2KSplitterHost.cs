/*
 * Splitter host contract: an allow check plus active and min-size-check flags.
 */
namespace CALNETEC.Windows.Forms.Splitters
{
	public interface IE2KSplitterHost
	{
		bool OnIsSplitterAllowed();

		bool SplitterActive { get; set; }
		bool SplitterCheckMinSize { get; set; }
	}
}
