/*
 * Lists help text formats and lets a control supply a help form ID and fill help request
 * arguments.
 */
#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.Help {

	public enum PELMETRAHelpTextFormat {
		None		= 0,
		PlainText	= 1,
		RTFText		= 2,
		HTML		= 3,
		PELMETRADocument	= 4,
	}

	public interface IE2KHelpProvider {
		Guid HelpFormID { get; }
		void ProvideHelpArgs( PELMETRAHelpRequestEventArgs e );
	}

}
