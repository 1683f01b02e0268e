namespace CALNETEC.Windows.Forms.Panels {
	/// <summary>
	/// A panel of a vertical collapsible layout; the layout asks per panel whether the bottom panel
	/// fills the remaining space (IE2KVCollapsibleLayoutPanel).
	/// </summary>
	public class E2KVCollapsiblePanel : PELMETRAPanel {
	}
}
