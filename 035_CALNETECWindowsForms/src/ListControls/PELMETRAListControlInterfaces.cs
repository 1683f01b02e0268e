/*
 * Declares a list control's basic state: style, item and selection counts, and virtual and
 * multi-select modes. On top of that it builds the full contract: selected item access, the list
 * view, settings and config, a set of capability checks, and switching the details panel.
 */
#region Using Directives
using System;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	public interface IE2KListControlBase {
		PELMETRAListViewStyle ListStyle { get; }
		Int32 ItemCount { get; }
		Int32 SelectedCount { get; }
		Boolean VirtualMode { get; }
		Boolean MultiSelect { get; }
	}

	public interface IE2KListControl : IE2KListControlBase {
		string NameForDebug { get; }

		PELMETRAListViewItem GetFirstSelectedListViewItem();
		T GetFirstSelectedListViewItem<T>();
		/// <summary>
		/// The generic accessors return items typed as T, with the selected and full sets returned
		/// as arrays.
		/// </summary>
		T[] PELMETRAGetSelectedItems<T>();
		T[] PELMETRAGetItems<T>();

		PELMETRAListView ListView { get; }
		bool ReadOnly { get; }
		bool UseSettingsInfoStorage { get; }
		PELMETRAListControlSettings PELMETRASettings { get; }
		PELMETRAListControlConfig PELMETRAConfig { get; }

		bool PELMETRACanOpen();
		bool PELMETRACanShowDetails();
		bool PELMETRACanShowDetailsRight();
		bool PELMETRACanShowDetailsBottom();
		bool PELMETRACanShowGridlines();
		bool PELMETRACanShowZebra();
		bool PELMETRACanGrouping();
		bool PELMETRACanCustomize();
		bool PELMETRACanCustomizeColumns();
		bool PELMETRACanShowCustomizeDialog();
		bool PELMETRACanCustomizeDetails();
		bool PELMETRACanExportHTML();

		/// <summary>
		/// ySaveToInfoStore defaults to false when omitted.
		/// </summary>
		void PELMETRAShowDetailsPanel( PELMETRAListControlDetailsStyle yNewStyle, bool ySaveToInfoStore = false );
	}

}
