/*
 * Declares three contracts for list drop-downs. The first covers the values a list box renderer
 * reads from its provider to draw items and the nothing-selected entry. The second covers the
 * selection and check operations of a list drop-down that supports single selection or check
 * boxes. The third holds two designer-hidden mouse behaviour switches for multi drop-down list
 * controls.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Gendering;
using CALNETEC.Windows.Forms.ListViews;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
	#region PELMETRAListBoxRenderer
	public interface IE2KListBoxRendererProvider {
		PELMETRAListDataSource ListDataSource { get; }
		string NothingSelectedText { get; }
		Color NothingSelectedColor { get; }
		bool Enabled { get; }
		bool UseImages { get; }
		Size ImageSize { get; }
		Size ImageSizePadded { get; }
		Color DisabledForeColor { get; }
		Color DisabledBackColor { get; }
		/// <summary>
		/// Two separate text conversions let the same item read differently in the closed drop-down
		/// text and in the open list box.
		/// </summary>
		string ToStringDropDownText( PELMETRAListDataItem yDH );
		string ToStringListBoxText( PELMETRAListDataItem yDH );
	}

	public interface IE2KListDropDown {
		AnnotatedList DataSource { get; }
		ColumnHeaderStyle ListHeaderStyle { get; }
		bool HoverSelection { get; }
		bool NothingSelectedItemVisible { get; }
		bool IsSingleSelectionStyle { get; }
		bool IsCheckBoxStyle { get; }

		#region to hide
		AnnotatedListItem GetSelectedItem();
		void ClearSelectedItem();
		void SetSelectedItem( AnnotatedListItem yALI );
		bool CanCheckItem( AnnotatedListItem yALI );
		void ToggleItemChecked( AnnotatedListItem yALI );
		void ToggleAllItems();
		void CheckAllItems();
		void ClearCheckedItems();
		bool IsTagChecked( Object yTag );
		#endregion
		void RaisePELMETRAGetListViewImageKeyPath( object ySender, PELMETRAGetImageKeyPathEventArgs yArgs );

		List<int> UserDefinedColumnWidths { get; }
	}

	public interface IE2KMultiDropDownListControl {
		/// <summary>
		/// Hidden from designer serialization and the property grid, so these values are set in
		/// code and are never written into designer-generated files.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		bool SelectWithSingleClick { get; set; }
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		bool HoverSelection { get; set; }
	}
	#endregion
}
