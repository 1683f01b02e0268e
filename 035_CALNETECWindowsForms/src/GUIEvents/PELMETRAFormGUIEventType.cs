/*
 * Enumerates form lifecycle and z-order events as single bits, so several can be combined in one
 * value.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Forms;
#endregion

namespace CALNETEC.Windows.Forms.GUIEvents {

	[Serializable]
	[Flags]
	public enum PELMETRAFormGUIEventType {
		/// <summary>
		/// Undefined is 0, so Enum.HasFlag(Undefined) is true for every value.
		/// </summary>
		Undefined	= 0x00000000,
		Create		= 0x00000001,
		Activate	= 0x00000002,
		Deactivate	= 0x00000004,
		Close		= 0x00000008,
		BringToFront= 0x00000010,
		SendToBack	= 0x00000020,
	}

}
