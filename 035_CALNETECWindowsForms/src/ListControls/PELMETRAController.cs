/*
 * Defines list control options for detail panel placement, double-click handling, Enter key
 * handling, menu item moving and menu style.
 */
#region Using Directives
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	[Serializable]
	public enum PELMETRAListControlDetailsStyle {
		Off		= 0x00,
		Bottom	= 0x01,
		Right	= 0x02,
		/// <summary>
		/// Fill is 0x03, numerically Bottom | Right, though the enum is not marked Flags.
		/// </summary>
		Fill	= 0x03
	}

	[Serializable]
	public enum PELMETRAListControlDoubleClickBehaviour {
		None = 0x00,
		Open = 0x01,
		/// <summary>
		/// SingleSelect is 0x03, so a bit test against Open (0x01) also succeeds for it.
		/// </summary>
		SingleSelect = 0x03,
	}

	[Serializable]
	[Flags]
	public enum PELMETRAListControlEnterKeyHandling {
		/// <summary>
		/// No values are given, so KeyDown is 0, KeyUp 1 and UseTimer 2.
		/// </summary>
		KeyDown,
		KeyUp,
		UseTimer,
	}


	[Serializable]
	public enum PELMETRAListControlMenuMovingBehaviour {
		None = 0x00,
		ListViewNativeStyle = 0x01,
		ListControlNativeStyle = 0x02,

	}

	[Serializable]
	public enum PELMETRAListControlMenuStyle {
		None		= 0x00,
		Standard	= 0x01,
		Simple		= 0x02,
	}
}
