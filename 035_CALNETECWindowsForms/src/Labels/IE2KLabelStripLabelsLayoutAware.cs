#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Layout settings pushed to each label of a strip. Each property matches a bit in
	/// PELMETRALabelStripLabelsLayoutProperty.
	/// </summary>
	public interface IE2KLabelStripLabelsLayoutAware {
		Padding LabelPadding { get; set; }
		bool PreferLargeImage { get; set; }
		PELMETRABorderStyle Borders { get; set; }
		Padding BorderMargin { get; set; }
		bool BorderHighLighting { get; set; }
		Int32 AdditionalWidthForAutoRespect { get; set; }
		Int32 AdditionalWidthForImageOnly { get; set; }
	}

}
