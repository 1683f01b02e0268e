#region Using Directives
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.Labels {
	/// <summary>
	/// Flags: Wird für die Flags -> TimerLabelStyle verwendet.
	/// </summary>
	[Serializable]
	public enum PELMETRATimerLabelStyle {
		/// <summary>
		/// Clock is 0 and is the default. CountDown counts down instead of showing the time.
		/// </summary>
		Clock			= 0,
		CountDown		= 1
	}
}
