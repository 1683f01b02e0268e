#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Wie sollen die LabelStrip Elemete im DisplayArea angeordnet werden
	/// </summary>
	[Serializable]
	public enum PELMETRALabelStripAlignment {
		/// <summary>
		/// Implicit values, so None is 0 and is the default.
		/// </summary>
		None,
		Left, // All Labels at left side anchored
		Right, // All Labels at right side anchored
		Stretch // All Labels are resized equaliy
	}

	/// <summary>
	/// Wie sollen die LabelStrip Elemente dargestellt werden
	/// </summary>
	[Serializable]
	public enum PELMETRALabelStripDisplayStyle {
		/// <summary>
		/// There is no member with value 0, so an unset field holds no named style.
		/// </summary>
		ImageAndText	= 1,
		ImageOnly		= 2,
	}

	/// <summary>
	/// Delegate zur Behandlung von LabelStrip Ereignissen.
	/// </summary>
	public delegate void PELMETRALabelStripEventHandler( object sender, PELMETRALabelStripEventArgs e );

	/// <summary>
	/// Delegate zur Behandlung von LabelStrip Host Ereignissen.
	/// </summary>
	public delegate void PELMETRALabelStripHostEventHandler( object sender, PELMETRALabelStripHostEventArgs e );

	/// <summary>
	/// Bit flags naming the layout properties of IE2KLabelStripLabelsLayoutAware.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRALabelStripLabelsLayoutProperty {
		None				= 0x00000000, // default value
		Padding				= 0x00000001, // similar to Anchor Style
		PreferLargeImage	= 0x00000002,
		Borders				= 0x00000004,
		BorderMargin		= 0x00000008,
		BorderHighLighting	= 0x00000010,
		AdditionalWidthForAutoRespect = 0x00000020,
		/// <summary>
		/// 0x40 is a bit of its own, so a HasFlag test for this member is true only when it is set.
		/// </summary>
		AdditionalWidthForImageOnly = 0x00000040,
	}

}
