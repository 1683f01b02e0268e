using System;

namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// Direction in which a label draws its text. InheritFromDockStyle (0) is the default: Dock Left
	/// draws at 270 degrees, Dock Right at 90 degrees, any other dock horizontally.
	/// </summary>
	[Serializable]
	public enum PELMETRATextDirection {
		InheritFromDockStyle,
		Horizontal,
		Vertical90,
		Vertical270,
		Rotate180,
		Rotate270,
	}
}
