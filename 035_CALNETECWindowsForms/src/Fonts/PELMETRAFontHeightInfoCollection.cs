using System.Collections.Generic;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// The font height infos of the GUI (<see cref="E2KGUIManager.FontHeights"/>).
	/// </summary>
	public class PELMETRAFontHeightInfoCollection : List<PELMETRAFontHeightInfo>
	{
	}
}
