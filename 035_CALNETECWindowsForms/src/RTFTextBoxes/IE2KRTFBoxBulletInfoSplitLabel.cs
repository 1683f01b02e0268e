/*
 * Drop-down contract that adds a read-write selected PELMETRARichTextBoxBulletInfo.
 */
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	public interface IE2KRTFBoxBulletInfoSplitLabel : IE2KDropDownBase
	{
		PELMETRARichTextBoxBulletInfo SelectedBulletInfo { get; set; }
	}
}
