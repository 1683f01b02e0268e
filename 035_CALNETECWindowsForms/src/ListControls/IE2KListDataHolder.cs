using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListControls {
	/// <summary>
	/// One row of a PELMETRAListDataHolderCollection; it reads and writes itself as an XML node.
	/// </summary>
	public interface IE2KListDataHolder : IXmlNodeSaveable {
	}
}
