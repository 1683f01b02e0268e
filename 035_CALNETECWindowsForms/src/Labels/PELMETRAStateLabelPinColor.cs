/*
 * Names the pin graphic colours of a state label; Standard is 0 and thus the default.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Farben der verwendeten Pin-Grafik
	/// </summary>
	[Serializable]
	public enum PELMETRAStateLabelPinColor {
		Standard	= 0,
		Orange		= 1,
		Green		= 2,
		Blue		= 3
	}
}
