/*
 * Edit context menu member contract mirroring text box members: name, text and selection,
 * multiline, enabled and read-only state, Can queries, and the matching edit operations.
 */
using System;

using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KEditTextContextMenuMember
	{
		Boolean AttachToEditContextMenu { get; set; }

		String Name { get; set; }
		String Text { get; set; }
		String SelectedText { get; set; }
		Boolean Multiline { get; }

		Boolean Enabled { get; set; }
		Boolean ReadOnly { get; set; }

		/// <summary>
		/// Open, Undo, Redo and Select each pair with a Can property; Copy, Cut, Clear, Delete and
		/// Paste have none here.
		/// </summary>
		Boolean CanOpen { get; }
		Boolean CanUndo { get; }
		Boolean CanRedo { get; }
		Boolean CanSelect { get; }
		
		void Open ();
		void Undo ();
		void Redo ();
		void Copy ();
		void Cut ();
		void Clear ();
		void Delete ();
		void Paste ();
        Boolean Focus ();
		void Select ();
		void SelectAll ();

		Boolean CanTrimMultiLine { get; }
		void TrimMultiLines ();
	}
}
