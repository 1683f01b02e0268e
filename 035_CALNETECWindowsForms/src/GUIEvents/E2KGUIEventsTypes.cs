/*
 * Defines the GUI event handler signature and the operations a GUI event can carry: drag-drop
 * selection, item navigation, and adding, changing or removing items. It also declares the
 * interface a control implements to receive these events.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Forms;
#endregion

namespace CALNETEC.Windows.Forms.GUIEvents {

	[Serializable]
	public enum PELMETRADragDropGUIEventType {
		Undefined			= 0,
		SelectedByDragEnter	= 1,
	}

	/// <summary>
	/// Behandelt Ereignisse des GUI-System Stacks.
	/// </summary>
	public delegate void E2KGUIEventHandler( E2KGUIEventArgs e );

	[Serializable]
	public enum E2KGUIEventItemNavigationOperation {
		None				= 0,
		TerminateConnection	= 1,
		QueryPosition		= 2,
		SelectItem			= 3,
	}

	[Serializable]
	public enum E2KGUIEventItemOperation {
		Undefined	= 0,
		AddItem		= 1,
		ChangeItem	= 2,
		RemoveItem	= 3,
	}

	public interface IE2KGUIEventAwareControl {
		void OnE2KGUIEventOccurred( E2KGUIEventArgs e );
	}

}
