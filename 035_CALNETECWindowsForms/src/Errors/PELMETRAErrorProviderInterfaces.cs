/*
 * Declares how a control reports its error icon alignment and padding, and how an error text is
 * set on a control.
 */
#region Using Directives
using System.Windows.Forms;
#endregion

namespace CALNETEC.Windows.Forms.Errors {
	public interface IE2KErrorAlignmentProvider {
		void PELMETRAGetAlignment( out ErrorIconAlignment yAlign, out int yPadding );
	}

	public interface IE2KErrorProvider {
		void PELMETRASetErrorText( Control yControl, string yErrorText );
	}

}
