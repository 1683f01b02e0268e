/*
 * Contract that adds an open-document-tag entry to a given ContextMenuStrip.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KMultiLineTextOpenDocumentTagMenuProvider
	{
		void AttachOpenDocumentTagToContextMenu (ContextMenuStrip yContextMenuStrip);
	}
}
