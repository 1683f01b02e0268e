/*
 * Defines the content categories a term selection drop-down can show, and the contract it adds to
 * the common drop-down base. That contract covers selecting a term by definition or by ID,
 * clearing it, and exposing the gendering data store and a predefined term set with its count,
 * search text, name, help text and image key path.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	#region PELMETRATermSelectionDropDownControl

	[Serializable]
	public enum PELMETRATermSelectionDropDownContent {
		Undefiniert,
		Predefined,
		Search,
		Local,
		Inherited,
		Published,
		Public,
		Konfiguration
	}

	public interface IE2KTermSelectionDropDownControl : IE2KDropDownBase {
		void SetSelectedTerm( PELMETRATermDefinition yTermDefinition );
		void SetSelectedTermByID( Guid yTermID );
		PELMETRATermDefinition SelectedTerm { get; }
		void ClearSelectedTerm();

		PELMETRAGenderingDataStore DataStore { get; }
		IEnumerable<PELMETRATermDefinition> TermsPredefined { get; }
		int TermsPredefinedCount { get; }
		string TermsPredefinedSearchText { get; }
		string TermsPredefinedName { get; }
		string TermsPredefinedHilfeText { get; }
		string TermsPredefinedImageKeyPath { get; }

		string ComboText { get; }
	}
	#endregion
}
