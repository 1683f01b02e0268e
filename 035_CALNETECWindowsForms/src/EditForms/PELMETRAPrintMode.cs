/*
 * Selects among plain printing, printing with a dialog and printing with a page preview.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using ToolStripMenuItem = CALNETEC.Windows.Forms.Menus.PELMETRAMenuItem;
using ContextMenuStrip = CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip;
using ToolStripSeparator = CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripSeparator;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Members take implicit values 0, 1 and 2, so Standard is the default, and serialized values
	/// depend on this order.
	/// </summary>
	[Serializable]
	public enum PELMETRAPrintMode
	{
		Standard,
		WithDialog,
		WithPagePreview
	}

}
