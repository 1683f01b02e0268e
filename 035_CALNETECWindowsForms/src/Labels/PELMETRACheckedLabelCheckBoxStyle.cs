#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.ListViews;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Specifies the check box style of the checked label.
	/// </summary>
	[Serializable]
	public enum PELMETRACheckedLabelCheckBoxStyle {
		/// <summary>
		/// CheckBoxRO shows a checkbox that is not meant to be changed.
		/// </summary>
		CheckBox,
		CheckBoxRO,
		ListView,
		ListViewLight
	}
}
