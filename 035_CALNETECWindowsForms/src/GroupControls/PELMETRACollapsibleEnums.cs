using System;

namespace CALNETEC.Windows.Forms.Collapsibles
{
	/// <summary>
	/// The axis along which a collapsible control shrinks: Horizontal for left/right docking,
	/// Vertical for top/bottom docking.
	/// </summary>
	[Serializable]
	public enum PELMETRACollapseDirection
	{
		None,
		Horizontal,
		Vertical
	}

	/// <summary>
	/// A direction an arrow or docking image points to.
	/// </summary>
	[Serializable]
	public enum PELMETRADirectionStyle
	{
		None,
		Left,
		Right,
		Up,
		Down
	}

	/// <summary>
	/// The side a header label of a collapsible control is docked to: fixed left or right, the
	/// same side as the parent's docking, or the opposite side.
	/// </summary>
	[Serializable]
	public enum PELMETRACollapsibleDockAlign
	{
		SameAsParent,
		Opposite,
		Left,
		Right
	}

	/// <summary>
	/// The images of the collapse label: docking arrows, or tree view plus/minus for vertical
	/// collapsing.
	/// </summary>
	[Serializable]
	public enum PELMETRACollapsibleIconStyle
	{
		Dock,
		Treeview
	}

	/// <summary>
	/// What of a collapsible control is kept in the settings of its form.
	/// </summary>
	[Flags]
	[Serializable]
	public enum PELMETRACollapsiblePersistFlags
	{
		None = 0,
		State = 1,
		ExpandedSize = 2
	}
}
