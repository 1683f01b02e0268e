/*
 * Declares handlers for form events and for the step before a form state is applied. It also
 * defines two flag sets: which parts of a saved form state to apply, and a bit mask that
 * classifies forms by type and traits.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Help;
using CALNETEC.Windows.Forms.Images;
#endregion

namespace CALNETEC.Windows.Forms.Forms {
	/// <summary>
	/// Delegate zur Behandlung vor dem Anwenden eines Form-Zustands.
	/// </summary>
	public delegate void PELMETRABeforeFormStateApplyEventHandler( object sender, PELMETRABeforeFormStateApplyEventArgs e );

	/// <summary>
	/// Delegate zur Behandlung von Form Ereignissen.
	/// </summary>
	public delegate void PELMETRAFormEventHandler( object sender, PELMETRAFormEventArgs e );

	[Serializable]
	[Flags]
	public enum PELMETRAFormStateApplyProperty {
		None		= 0x0000,
		Location	= 0x0001,
		State		= 0x0002,
		Size		= 0x0004,
		TopMost		= 0x0008,
		/// <summary>
		/// Standard is 0x0007, combining Location, State and Size; TopMost (0x0008) is left out and
		/// must be added explicitly.
		/// </summary>
		Standard	= Location | State | Size,
	}

	[Serializable]
	[Flags]
	public enum PELMETRAFormTypeFlags {
		None							= 0x00000000,
		Form							= 0x00000001,
		MDIChildForms					= 0x00000002,
		MDIContainerForms				= 0x00000004,
		MEParentForm					= 0x00000008,
		PELMETRAFormBase						= 0x00000010,
		PELMETRABaseForm						= 0x00000020,
		E2KMDIChildForm					= 0x00000040,
		E2KGUIMainForm					= 0x00000080,
		PELMETRABottomNavigationHoverForm	= 0x00000100,
		PELMETRAFormBusyForm					= 0x00000200,
		PELMETRAFormEditBase					= 0x00000400,
		PELMETRAFormWizardBase				= 0x00000800,
		FormDialogBase					= 0x00001000,
		RunningInAppThread				= 0x00002000,
		ShowInTaskBar					= 0x00004000,
		/// <summary>
		/// EditorForms is 0x0400 | 0x0800 = 0x0C00. AllEditorForms adds FormDialogBase for 0x1C00,
		/// and AllEditorFormsOrShowInTaskbar adds ShowInTaskBar for 0x5C00.
		/// </summary>
		EditorForms						= PELMETRAFormEditBase | PELMETRAFormWizardBase,
		AllEditorForms					= EditorForms | FormDialogBase,
		AllEditorFormsOrShowInTaskbar	= AllEditorForms | ShowInTaskBar,
		All								= 0x0000ffff,
		/// <summary>
		/// All is 0xFFFF; clearing MDIChildForms, MDIContainerForms and MEParentForm (0x000E) gives
		/// 0xFFF1.
		/// </summary>
		AllNoneMDI						= All & ~( MDIChildForms | MDIContainerForms | MEParentForm ),
	}
	
}
