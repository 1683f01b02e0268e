/*
 * Provider that answers, per String command verb, whether the text box can act.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KEditTextContextMenuCapabilitiesProvider
	{
		bool TextBoxCan(String yCommandVerb);
	}
}
