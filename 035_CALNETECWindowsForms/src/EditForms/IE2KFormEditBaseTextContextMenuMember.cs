/*
 * Lets a control say whether it should join an edit form's text context menu, and attach itself to
 * that menu's owner.
 */
#region Using Directives
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	public interface IE2KFormEditBaseTextContextMenuMember {
		bool PELMETRAShouldAttachToFormEditBaseTextContextMenu { get; }
		void PELMETRAAttachToFormEditBaseTextContextMenu( IE2KEditTextContextMenuOwner yParent );
	}

}
