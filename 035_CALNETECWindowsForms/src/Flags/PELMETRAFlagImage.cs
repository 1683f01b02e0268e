/*
 * Lists the colours a flag image can take, the handler for flag image events, and the flag menu
 * styles.
 */
#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.Flags {

	[Serializable]
	public enum PELMETRAFlagImage {
		/// <summary>
		/// None is 0, the default of an unset value.
		/// </summary>
		None		= 0,
		Standard	= 1,
		Red			= 2,
		Rose		= 3,
		LightRose	= 4,
		Blue		= 5,
		Green		= 6,
		Orange		= 7,
		Yellow		= 8,
		Magenta		= 9,
		Gray		= 10,
		White		= 11,
	}

	public delegate void PELMETRAFlagImageEventHandler( object sender, PELMETRAFlagImageEventArgs e );

	[Serializable]
	public enum PELMETRAFlagMenuStyle {
		Clear	= 0,
		None	= 1,
	}

}
