/*
 * Defines the members a searchable list drop-down exposes: its annotated data source, search
 * threshold, selection state and the hooks through which a caller fetches image key paths and
 * learns of data source changes.
 */
#region Using Directives
using System;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.XML;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
	public interface IE2KSearchListDropDown {
		AnnotatedList DataSource { get; }
		ColumnHeaderStyle ListHeaderStyle { get; }
		int MinimumCharsForSearch { get; }
		bool IsShowingMRUList { get; }
		string ComboText { get; set; }
		bool HoverSelection { get; }
		bool SelectWithSingleClick { get; }

		event EventHandler PELMETRADataSourceChanged;
		void RaisePELMETRAGetListViewImageKeyPath( object ySender, PELMETRAGetImageKeyPathEventArgs yArgs );

		/// <summary>
		/// GetSelectedItem, ClearSelectedItem and SetSelectedItem read, clear and write the single
		/// current selection.
		/// </summary>
		AnnotatedListItem GetSelectedItem();
		void ClearSelectedItem();
		void SetSelectedItem( AnnotatedListItem yALI );

	}

}
