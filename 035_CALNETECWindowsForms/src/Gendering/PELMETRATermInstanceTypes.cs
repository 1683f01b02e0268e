#region Using Directives
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	/// <summary>
	/// Flags zur Bestimmung des Fall eines Terms.
	/// </summary>
	[Serializable]
	public enum PELMETRATermCase {
		/// <summary>
		/// There is no member with value 1. Casting 1 to this type gives an unnamed value.
		/// </summary>
		Nominativ	= 0,
		Genetiv		= 2,
		Dativ		= 3,
		Akkusativ	= 4,
	}

	/// <summary>
	/// Flags zur Bestimmung des Pronomen-Typs eines Terms.
	/// </summary>
	[Serializable]
	public enum PELMETRATermPronounType {
		/// <summary>
		/// Explicit values, because the numbers may be stored. Undefined is 0.
		/// </summary>
		Undefined		= 0,
		Personal		= 1,
		Definite		= 2,
		InDefinite		= 3,
		PossesiveSingle	= 4,
		PossesiveMultiple= 5,
	}

	/// <summary>
	/// Delegate zur Behandlung von Ereignissen ausgelöst von Termen.
	/// </summary>
	public delegate void PELMETRATermInstanceEventHandler( object sender, PELMETRATermInstanceEventArgs e );

	/// <summary>
	/// Process-wide single slot for copy and paste of a cased term. It is shared by all forms in
	/// the process, and null means empty.
	/// </summary>
	public static class PELMETRATermCasedClipboard {
		public static PELMETRATermCased Contents = null;
	}

}
