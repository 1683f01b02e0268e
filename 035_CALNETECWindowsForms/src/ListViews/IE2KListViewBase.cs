/*
 * Declares the contract a list view control offers to the rest of the library. It covers counts
 * and display settings, lookup of items by Guid, and refreshing, selecting, removing and adding
 * items. It also holds a Guid stored as AutoSelectItemID, which a group of Set and Reset methods
 * fill or clear. Items are addressed either by Guid or by PELMETRAListViewItemBase, and many
 * operations exist in both forms, so an implementer has to supply every overload. Generic members
 * let a caller fetch items or their tags as a type of its own choosing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using W = CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews {
    public interface IE2KListViewBase {

        // properties

        Control MeAsControl { get; }

        PELMETRAListView MeAsPELMETRAListView { get; }

        StatusStack UIEvents { get; }

        PELMETRAListViewStyle ListStyle { get; set; }

        bool UseImageCache { get; set; }

        bool TrapRefreshItem { get; set; }

        int ItemCount { get; }

        int ItemCountRecursive { get; }

        int SelectedCount { get; }

        int SelectedCountSafe { get; }

        bool VirtualMode { get; set; }

        bool MultiSelect { get; set; }

        PELMETRAListViewNoElementsInformation NoElements { get; }

        PELMETRAListViewNoElementsInformation InProgress { get; }

        /// <summary>
        /// T has no constraint, so the compiler cannot check that T matches the stored items; a
        /// mismatch is left to the implementation.
        /// </summary>
        T[] PELMETRAGetItems<T>();

        // standard interface

        ListViewItem GetFirstSelectedItem();

        bool ContainsItem( Guid yItemID );

        ListViewItem GetItem( Guid yItemID );

        // extended interface

        string DefaultSearchColumn { get; }

        PELMETRAListViewColumnHeaderCollection PELMETRAColumnHeaders { get; }

        void PELMETRAApplyColumnHeadersToListView();

        void PELMETRAUpdateSizeOfAutoSizeColumns();

        PELMETRAListViewColumnHeader PELMETRAGetColumHeaderAtMousePosition();

        void PELMETRAClearList();

        /// <summary>
        /// Both refresh overloads are part of the contract; the second also takes an event argument
        /// object.
        /// </summary>
        void PELMETRARefreshList( string yReason );

        void PELMETRARefreshList( string yReason, PELMETRAListViewRefreshListEventArgs e );

        void PELMETRARefreshItem( PELMETRAListViewItemBase yItem );

        void PELMETRARefreshItem( PELMETRAListViewItemBase yItem, bool yFocus );

        void PELMETRARefreshItemRecursive( PELMETRAListViewItemBase yItem );

        void PELMETRARefreshItemRecursive( PELMETRAListViewItemBase yItem, bool yFocus );

        void PELMETRARefreshItemInvoked( PELMETRAListViewItemBase yItem );

        void PELMETRARefreshItems( IEnumerable<PELMETRAListViewItemBase> yItems );

        ListViewItem[] GetSelectedItems();

        void PELMETRASelectSingleItem( ListViewItem yItem, bool yFocus );

        /// <summary>
        /// SelectItem is declared once with a Guid and once with a ListViewItem, and both take the
        /// same two flags for clearing the selection and scrolling into view.
        /// </summary>
        void SelectItem( Guid yItemID, bool yClearSelection, bool yEnsureVisible );

        void SelectItem( ListViewItem yLVI, bool yClearSelection, bool yEnsureVisible );

        void UnSelectItem( Guid yItemID, bool yEnsureVisible );


        void RemoveItem( Guid yItemID );

        // AutoSelectItemID interface

        Guid AutoSelectItemID { get; set; }

        void ResetAutoSelectItemID();

        /// <summary>
        /// Accepts the same input as the AutoSelectItemID setter, so both paths have to reach the
        /// same state for callers to use either one.
        /// </summary>
        void SetAutoSelectItemID( Guid yItemID );

        void SetAutoSelectItemIDToFirstRow();

        void SetAutoSelectItemIDToLastRow();

        void SetAutoSelectItemIDToFirstSelected();

        void SetAutoSelectItemIDToNextToSelectedItemID();

        void SetAutoSelectItemIDToPreviousToSelectedItemID();

        void SetFocus();

        void SelectAutoSelectItem();

        void SelectFirstItem();

        void SelectFirstItemIfNothingSelected();

        Guid GetFirstSelectedItemID();

        int GetFirstSelectedItemIndex();

        Guid GetFirstRowItemID();

        Guid GetLastRowItemID();

        Guid GetPreviousToItemID( PELMETRAListViewItem yLVI );

        Guid GetNextToItemID( PELMETRAListViewItem yLVI );

        Guid GetPreviousToSelectedItemID();

        Guid GetNextToSelectedItemID();

        IEnumerable<PELMETRAListViewItemBase> PELMETRAGetSelectedItemBases();

        T PELMETRAGetFirstSelectedListViewItem<T>();

        T[] PELMETRAGetSelectedItems<T>();

        Guid[] PELMETRAGetSelectedItemIDs();

        T[] PELMETRAGetItemTags<T>();

        T PELMETRAGetFirstSelectedListViewItemTag<T>();

        T[] PELMETRAGetSelectedItemTags<T>();

        void PELMETRABulkRemoveItems( IEnumerable<Guid> yItemIDs );

        void PELMETRABulkRemoveItems( IEnumerable<PELMETRAListViewItemBase> yItems );

        /// <summary>
        /// When a caller omits yFocus, it gets false. C# takes optional values from the declaration
        /// the call is compiled against, so calls made through this interface use this default even
        /// if the implementing class declares another.
        /// </summary>
        void PELMETRARemoveSelectedItems( bool yFocus = false );

        void PELMETRARemoveItems( PELMETRAListViewItemBase[] yItems, bool yFocus = false );

        /// <summary>
        /// RemoveItem(Guid) above has the same parameter list, so an implementer provides two
        /// separate members that take a Guid.
        /// </summary>
        void PELMETRARemoveItem( Guid yItemID );

        void PELMETRARemoveItemInvoked( Guid yItemID );

        void PELMETRARemoveItem( PELMETRAListViewItemBase yItem );

        void PELMETRARemoveItemSelectPreviousByID( Guid yID, bool yFocus );

        void PELMETRARemoveItemSelectNextByID( Guid yID, bool yFocus );

        void PELMETRARemoveItemSelectPrevious( PELMETRAListViewItemBase yItem, bool yFocus );

        void PELMETRARemoveItemSelectNext( PELMETRAListViewItemBase yItem, bool yFocus );

        void PELMETRARemoveItemInvoked( PELMETRAListViewItemBase yItem );

        PELMETRAListViewItemBase PELMETRAAddListViewItem( PELMETRAListViewItemBase yItem );

        PELMETRAListViewItemBase PELMETRAAddListViewItem( PELMETRAListViewItemBase yItem, int yInsertAtIndex );

        PELMETRAListViewItemBase PELMETRAAddListViewItemFrom( object yObject );

        PELMETRAListViewItemBase PELMETRAAddListViewItemFromInvoked( object yObject );

        PELMETRAListViewItemBase PELMETRAAddListViewItemInvoked( PELMETRAListViewItemBase yItem );

        void PELMETRABulkAddItems( IEnumerable<PELMETRAListViewItemBase> yItems );

        /// <summary>
        /// Omitting yClearList passes true, as this declaration states, for calls made through the
        /// interface.
        /// </summary>
        void PELMETRABulkAddItemsFast( IEnumerable<PELMETRAListViewItemBase> yItems, bool yClearList = true );

        /// <summary>
        /// Takes a plain object, so any tag type can be passed without a cast.
        /// </summary>
        PELMETRAListViewItemBase OnPELMETRACreateListViewItem( Object yTag );

    }
}
