/*
 * Shows the definitions of a user-defined variable collection as a tree of rows and lets the user
 * edit, add, duplicate, delete, reorder, regroup, copy, paste and drag them. The private
 * `_collection` is the model that the rows are built from, so `E2KUDVSetCollection` must run
 * before any other member that touches it. Most edits change the model and the rows side by side.
 * Menu moves and drops change only the rows, or both, and then `CorrectGroupDefinitionsStructure`
 * rebuilds the model from the row order. `PELMETRANotifyEventControlValueChanged` then reports the
 * change.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ListViewItem = System.Windows.Forms.ListViewItem;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
  public class E2KUDVDefinitionTreeListControl : PELMETRAListControl
  {
    /// <summary>
    /// Model behind the rows. It stays null until `E2KUDVSetCollection` is called, and `ReadList`,
    /// the insert methods and the structure rebuild all dereference it.
    /// </summary>
    private E2KUDVDefinitionCollection _collection;
    private IContainer components;
    private E2KUDVDefinitionPreviewControl ctlPreview;

    /// <summary>
    /// Maps each data type to an image key. Any value not listed in the switch falls back to the
    /// Tags image.
    /// </summary>
    public static string PELMETRAGetImageKeyPath( E2KUDVDataType yDefinitionDataType )
    {
      switch ( yDefinitionDataType )
      {
        case E2KUDVDataType.Group:
          return PELMETRAImageNames.REFERENCE.Tree;
        case E2KUDVDataType.Text:
          return PELMETRAImageNames.CONTROLS.TextBox;
        case E2KUDVDataType.Date:
          return PELMETRAImageNames.CONTROLS.DateDropDown;
        case E2KUDVDataType.Integer:
          return PELMETRAImageNames.CONTROLS.IntegerTextBox;
        case E2KUDVDataType.Currency:
          return PELMETRAImageNames.CONTROLS.CurrencyTextBox;
        case E2KUDVDataType.Double:
          return PELMETRAImageNames.CONTROLS.DecimalTextBox;
        case E2KUDVDataType.MultiLineText:
          return PELMETRAImageNames.CONTROLS.MultiLineText;
        case E2KUDVDataType.SingleSelection:
          return PELMETRAImageNames.CONTROLS.ComboBox;
        case E2KUDVDataType.MultiSelection:
          return PELMETRAImageNames.CONTROLS.CheckedList;
        case E2KUDVDataType.Boolean:
          return PELMETRAImageNames.LISTVIEW.Checked;
        case E2KUDVDataType.ThreeState:
          return PELMETRAImageNames.LISTVIEW.Indeterminate;
        case E2KUDVDataType.Message:
          return PELMETRAImageNames.MISCELLANEOUS.UDVMessage;
        default:
          return PELMETRAImageNames.TEXT.Tags;
      }
    }

    /// <summary>
    /// Turns the data type into an image key first, then hands that key to
    /// `ImageListStatifier.GetEnsuredImageIndex` for the index.
    /// </summary>
    public static int PELMETRAGetImageIndex( E2KUDVDataType yDefinitionDataType )
    {
      return ImageListStatifier.GetEnsuredImageIndex( PELMETRAGetImageKeyPath( yDefinitionDataType ) );
    }

    /// <summary>
    /// Stores the collection and rebuilds every row from it at once, so the argument must not be
    /// null.
    /// </summary>
    public void E2KUDVSetCollection( E2KUDVDefinitionCollection yCollection )
    {
      _collection = yCollection;
      ReadList();
    }

    /// <summary>
    /// Clears all rows and creates one item for each entry of `Definitions`, in model order, then
    /// adds them in one bulk call. If nothing is selected afterwards, the first row gets selected.
    /// </summary>
    public void ReadList()
    {
      PELMETRAClearList();
      var items = new List<E2KUDVDefinitionTreeListViewItem>();
      foreach ( var definition in _collection.Definitions )
        items.Add( new E2KUDVDefinitionTreeListViewItem( definition ) );
      PELMETRABulkAddItems( items );
      PELMETRASelectFirstItemIfNothingSelected();
    }

    /// <summary>
    /// Selects the row of the definition with the given name; nothing happens when no row has it.
    /// </summary>
    public void PELMETRASelectTagByName( string yName )
    {
      // Scans rows in list order and stops at the first match. Rows without a definition are
      // skipped, and the name test is the ordinal, case-sensitive string `==`.
      foreach ( var treeListViewItem in PELMETRAGetItems<E2KUDVDefinitionTreeListViewItem>() )
      {
        if ( treeListViewItem.Definition != null && treeListViewItem.Definition.Name == yName )
        {
          ListView.PELMETRASelectSingleItem( treeListViewItem, false );
          break;
        }
      }
    }

    public E2KUDVDefinitionTreeListControl()
    {
      InitializeComponent();
      // `InitializeComponent` always runs, but the list behaviour below is only set up when
      // `CALNETECRunMode.Active` is true.
      if ( !CALNETECRunMode.Active )
        return;
      ListStyle = PELMETRAListViewStyle.TreeListView;
      UseImageCache = true;
      // Column headers come from a placeholder item with a null definition, so the item type must
      // accept null.
      PELMETRAApplyColumnHeadersFrom( new E2KUDVDefinitionTreeListViewItem( null ), true );
      PELMETRAConfig.UseSettingsInfoStorage = true;
      // Double-click never expands a group; it opens the row, which ends up in
      // `OnPELMETRAListViewOpenSelectedItems`.
      PELMETRAConfig.ExpandOnDoubleClick = PELMETRAListViewDoubleClickExpandBehaviour.Never;
      PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.Open;
      PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
      PELMETRAConfig.Details.Possible = true;
      PELMETRAConfig.Details.RightPossible = true;
      // These entries are handled by name in `OnPELMETRAContextMenuItemClicked`, or by the open
      // and delete overrides.
      PELMETRAListContextMenu.biOpen.Possible = true;
      PELMETRAListContextMenu.biAddNew.Possible = true;
      PELMETRAListContextMenu.biDuplicate.Possible = true;
      PELMETRAListContextMenu.biCopy.Possible = true;
      PELMETRAListContextMenu.biPaste.Possible = true;
      PELMETRAListContextMenu.biMoveUp.Possible = true;
      PELMETRAListContextMenu.biMoveDown.Possible = true;
      PELMETRAListContextMenu.biDelete.Possible = true;
      // Drag, drop, copy and paste run through the handler, which calls back into the preserve,
      // accept and drop-or-paste overrides further down.
      PELMETRAConfig.DragDropSupport = PELMETRAListViewDragDropSupport.DragDropHandler;
      PELMETRAConfig.DragDropHandler.CanStartDragDrop = true;
      PELMETRAConfig.DragDropHandler.CanCopyClipboard = true;
      PELMETRAConfig.DragDropHandler.HandleDragDrop = true;
      PELMETRAConfig.DragDropHandler.HandleClipboard = true;
      PELMETRAConfig.DragDropHandler.HandleModifierKeys = true;
      PELMETRAConfig.DragDropHandler.Highlight.AutoFocus = true;
      PELMETRAConfig.DragDropHandler.Highlight.AutoHoverItem = true;
      PELMETRAConfig.DragDropHandler.Highlight.HoverMode = PELMETRAListViewDragDropHoverMode.Hover;
      PELMETRAConfig.DragDropHandler.Highlight.ShowDraggingHint = false;
    }

    /// <summary>
    /// Rebuilds the model from the row tree after rows were moved. The collection is emptied and
    /// refilled with the definition of each indent-0 row, in row order. Each of those rows then
    /// refills its group from its child rows. Nested rows are visited by the loop too, but only
    /// indent 0 is taken at this level.
    /// </summary>
    private void CorrectGroupDefinitionsStructure()
    {
      _collection.ClearDefinitions();
      foreach ( E2KUDVDefinitionTreeListViewItem treeListViewItem in ListView.Items )
      {
        if ( treeListViewItem.IndentCount == 0 )
        {
          _collection.Add( treeListViewItem.Definition);
          CorrectGroupDefinitionsStructure( treeListViewItem );
        }
      }
      PELMETRARefreshList( "CORRECTSTRUCTURE" );
    }

    /// <summary>
    /// Non-group definitions have no children to rebuild. A group is cleared and refilled in
    /// child-row order, recursing into nested groups. Example: group G whose child rows are [b, a]
    /// ends up with definitions [b, a].
    /// </summary>
    private void CorrectGroupDefinitionsStructure( E2KUDVDefinitionTreeListViewItem yItem )
    {
      if ( !yItem.Definition.IsGroup )
        return;
      yItem.Definition.AsGroup.ClearDefinitions();
      foreach ( E2KUDVDefinitionTreeListViewItem treeListViewItem in yItem.Items )
      {
        yItem.Definition.AsGroup.Add( treeListViewItem.Definition );
        if ( treeListViewItem.Definition.IsGroup )
          CorrectGroupDefinitionsStructure( treeListViewItem );
      }
    }

    protected override void OnPELMETRAListViewSelectedIndexChanged()
    {
      base.OnPELMETRAListViewSelectedIndexChanged();
      // Only the first selected index is logged, showing its neighbouring rows at the same indent
      // level.
      if ( ListView.SelectedIndices.Count <= 0 )
        return;
      E2KGUIManager.DebugLog.AddIfActive( "PELMETRATreeViews", "Next:={0},Previous:={1}", ListView.GetNextIndexWithSameIndentLevel( ListView.SelectedIndices[0] ), ListView.GetPreviousIndexWithSameIndentLevel( ListView.SelectedIndices[0] ) );
    }

    /// <summary>
    /// Moves the single selected row above its previous sibling, or out of its parent when it is
    /// already first. Only the rows and the parent's child list change; the model is rebuilt
    /// afterwards by the caller.
    /// </summary>
    public void PELMETRAMoveSelectedTreeItemUp( bool yMoveOut = false )
    {
      // Outside virtual mode, exactly one selected row is required.
      if ( !VirtualMode && ListView.SelectedItems.Count != 1 )
        return;
      // `EndUpdate` sits in `finally`, so drawing resumes even on the early return below.
      try
      {
        ListView.BeginUpdate();
        var listViewItem = ListView.GetFirstSelectedItem() as PELMETRAListViewItem;
        if ( listViewItem == null )
          return;
        var wasExpanded = false;
        // An expanded group is collapsed so its child rows are not left between the old and new
        // positions. It is reopened at the end.
        if ( listViewItem.ItemsCount > 0 && listViewItem.Expanded )
        {
          listViewItem.SetExpandedAndShow( false );
          wasExpanded = true;
        }
        var siblingIndex = ListView.GetPreviousIndexWithSameIndentLevel( listViewItem.Index );
        // -1 means no earlier row shares this indent level, i.e. the row is first among its
        // siblings.
        if ( siblingIndex == -1 )
        {
          // `|` evaluates both sides and gives the same result as `||`. Moving out needs a parent
          // plus Shift or `yMoveOut`; otherwise a first row stays put.
          if ( listViewItem.ParentItem != null && ( ModifierKeys == Keys.Shift | yMoveOut ) )
          {
            var parentItem = listViewItem.ParentItem;
            if ( parentItem.ParentItem != null )
            {
              // With a grandparent, the row becomes the first child of that grandparent.
              PELMETRATransferItem( listViewItem, parentItem.ParentItem, true );
            }
            else
            {
              // The parent is top level, so the row is placed right after the parent's previous
              // top-level sibling, just before the parent. Example: rows [A, G, c] with c under G:
              // G's previous sibling is row 0, so c is inserted at row 1, giving [A, c, G]. If G
              // is first, -1 + 1 puts c at row 0.
              siblingIndex = ListView.GetPreviousIndexWithSameIndentLevel( listViewItem.ParentItem.Index );
              listViewItem.ParentItem.ItemRemove( listViewItem );
              ListView.Items.Remove( listViewItem );
              ListView.Items.Insert( siblingIndex + 1, listViewItem );
            }
          }
        }
        else
        {
          // Reinserting at the sibling's index puts the row directly above that sibling. Only a
          // parent's child list needs reordering here; top-level order is restored later from the
          // rows.
          ListView.Items.Remove( listViewItem );
          ListView.Items.Insert( siblingIndex, listViewItem );
          if ( listViewItem.ParentItem != null )
            listViewItem.ParentItem.MoveItemUp( listViewItem );
        }
        if ( wasExpanded )
          listViewItem.SetExpandedAndShow( true );
        // The moved row is selected again so repeated moves keep working on it.
        listViewItem.Selected = true;
      }
      finally
      {
        ListView.EndUpdate();
      }
    }

    /// <summary>
    /// Moves the single selected row below its next sibling, into that sibling when it is a group
    /// and Shift or `yMoveIn` applies, or past a whole group otherwise. When no next sibling
    /// exists, nothing moves.
    /// </summary>
    public void PELMETRAMoveSelectedTreeItemDown( bool yMoveIn = false )
    {
      if ( !VirtualMode && ListView.SelectedItems.Count != 1 )
        return;
      try
      {
        ListView.BeginUpdate();
        var listViewItem = ListView.GetFirstSelectedItem() as PELMETRAListViewItem;
        if ( listViewItem == null )
          return;
        var wasExpanded = false;
        if ( listViewItem.ItemsCount > 0 && listViewItem.Expanded )
        {
          listViewItem.SetExpandedAndShow( false );
          wasExpanded = true;
        }
        var siblingIndex = ListView.GetNextIndexWithSameIndentLevel( listViewItem.Index );
        if ( siblingIndex >= 0 && siblingIndex < ListView.ItemCount )
        {
          var treeListViewItem = ListView.Items[siblingIndex] as E2KUDVDefinitionTreeListViewItem;
          if ( treeListViewItem.Definition.IsGroup )
          {
            // Moving in makes the row the first child of the group that follows it.
            if ( ModifierKeys == Keys.Shift | yMoveIn )
            {
              PELMETRATransferItem( listViewItem, treeListViewItem, true );
            }
            else
            {
              // Skipping a group needs the row after the group's block. The insert index is one
              // less because removing the moved row first shifts later rows up. Example: [x, G,
              // g1, y] gives next index 3; after removing x, inserting at 2 yields [G, g1, x, y].
              siblingIndex = ListView.GetNextIndexWithSameIndentLevel( treeListViewItem.Index );
              if ( siblingIndex >= 0 && siblingIndex < ListView.ItemCount )
              {
                ListView.Items.Remove( listViewItem );
                ListView.Items.Insert( siblingIndex - 1, listViewItem );
                if ( listViewItem.ParentItem != null )
                  listViewItem.ParentItem.MoveItemDown( listViewItem );
              }
              else
              {
                // No sibling follows the group, so the row goes to the end of the row list.
                ListView.Items.Remove( listViewItem );
                ListView.Items.Add( listViewItem );
                if ( listViewItem.ParentItem != null )
                  listViewItem.ParentItem.MoveItemDown( listViewItem );
              }
            }
          }
          else
          {
            // Removing the row shifts the sibling down to `siblingIndex - 1`, so inserting at
            // `siblingIndex` lands right after it. Example: [a, b, c] gives [b, a, c].
            ListView.Items.Remove( listViewItem );
            ListView.Items.Insert( siblingIndex, listViewItem );
            if ( listViewItem.ParentItem != null )
              listViewItem.ParentItem.MoveItemDown( listViewItem );
          }
        }
        if ( wasExpanded )
          listViewItem.SetExpandedAndShow( true );
        listViewItem.Selected = true;
      }
      finally
      {
        ListView.EndUpdate();
      }
    }

    /// <summary>
    /// Detaches `yItem` from its parent row, or from the top-level rows, and attaches it to
    /// `yNewParent`: first when `yInsert` is true, last otherwise. With a null new parent, the row
    /// is only removed. Definitions are not touched here.
    /// </summary>
    public void PELMETRATransferItem( PELMETRAListViewItem yItem, PELMETRAListViewItem yNewParent, bool yInsert )
    {
      var parentItem = yItem.ParentItem;
      if ( parentItem != null )
      {
        // The old parent is collapsed around the removal and then returned to its earlier
        // expansion state.
        var expanded = parentItem.Expanded;
        parentItem.SetExpandedAndShow( false );
        parentItem.ItemRemove( yItem );
        if ( expanded )
          parentItem.SetExpandedAndShow( expanded );
      }
      else
        ListView.PELMETRARemoveItem( yItem );
      if ( yNewParent != null )
      {
        // The new parent is collapsed before the change and always left expanded, so the moved row
        // is visible.
        yNewParent.SetExpandedAndShow( false );
        if ( yInsert )
          yNewParent.ItemInsert( 0, yItem );
        else
          yNewParent.ItemAdd( yItem );
        yNewParent.SetExpandedAndShow( true );
      }
      // Collapsing and re-expanding a moved group redraws its child rows under the new position.
      if ( yItem.ItemsCount <= 0 )
        return;
      yItem.SetExpandedAndShow( false );
      yItem.SetExpandedAndShow( true );
    }

    /// <summary>
    /// Edits the first selected definition in a dialog. The dialog gets the names of all other
    /// definitions, which leaves the definition free to keep its own name. Cancel changes nothing.
    /// </summary>
    protected override void OnPELMETRAListViewOpenSelectedItems( PELMETRAListViewSelectedItemsEventArgs e )
    {
      base.OnPELMETRAListViewOpenSelectedItems( e );
      var definition = ( e.PELMETRAFirstSelectedItem as E2KUDVDefinitionTreeListViewItem ).Definition;
      using ( var editUdvDefinition = new PELMETRADialogEditUDVDefinition( definition, _collection.GetNamesExcept( definition.Name ) ) )
      {
        if ( editUdvDefinition.ShowDialog( this ) != DialogResult.OK )
          return;
        // A result with a different ID or data type replaces the old object in its parent.
        // Otherwise the original object stays in the model, and only the row's tag is switched to
        // the dialog's definition.
        if ( definition.ID != editUdvDefinition.CurrentDefinition.ID )
          definition.Parent.Replace( definition, editUdvDefinition.CurrentDefinition );
        else if ( definition.DataType != editUdvDefinition.CurrentDefinition.DataType )
          definition.Parent.Replace( definition, editUdvDefinition.CurrentDefinition );
        e.PELMETRAFirstSelectedItem.Tag = editUdvDefinition.CurrentDefinition;
        PELMETRARefreshItem( e.PELMETRAFirstSelectedItem, false );
        PELMETRADetailsCheckAndShowPreview();
        PELMETRANotifyEventControlValueChanged();
      }
    }

    /// <summary>
    /// Each selected definition is removed from its parent group or, at top level, from the
    /// collection. The rows are then rebuilt from the model instead of being removed one by one.
    /// </summary>
    protected override void OnPELMETRAListViewDeleteSelectedItems( PELMETRAListViewSelectedItemsEventArgs e )
    {
      base.OnPELMETRAListViewDeleteSelectedItems( e );
      foreach ( var itemTag in PELMETRAGetSelectedItemTags<E2KUDVDefinitionBase>() )
      {
        if ( itemTag.Parent != null )
          itemTag.Parent.Remove( itemTag );
        else
          _collection.Remove( itemTag );
      }
      PELMETRANotifyEventControlValueChanged();
      ReadList();
    }

    /// <summary>
    /// Marshals to the UI thread when needed, because the work opens a dialog and changes rows.
    /// </summary>
    private void AddNewVariable()
    {
      if ( InvokeRequired )
      {
        Invoke( new MethodInvoker( AddNewVariable ) );
      }
      else
      {
        // New entries start as local Text variables. They take the selected definition's parent,
        // or the collection when nothing is selected, and are inserted relative to the selected
        // row (null when none).
        var newDefinition = E2KUDVDefinitionBase.NewDefinition( E2KUDVDataType.Text, E2KUDVScopeType.Local );
        var listViewItemTag = PELMETRAGetFirstSelectedListViewItemTag<E2KUDVDefinitionBase>();
        var listViewItem = PELMETRAGetFirstSelectedListViewItem<E2KUDVDefinitionTreeListViewItem>();
        if ( listViewItemTag != null )
          newDefinition.Parent = listViewItemTag.Parent;
        else
          newDefinition.Parent = _collection;
        InternalInsertNewVariable( newDefinition, listViewItem );
      }
    }

    private void DuplicateSelectedVariable()
    {
      if ( InvokeRequired )
      {
        Invoke( new MethodInvoker( DuplicateSelectedVariable ) );
      }
      else
      {
        // Without a selection there is nothing to copy. Otherwise a new definition of the same
        // data type is filled from the source by `XmlHelper.ImportDataByXML` and given the same
        // parent.
        var listViewItemTag = PELMETRAGetFirstSelectedListViewItemTag<E2KUDVDefinitionBase>();
        var listViewItem = PELMETRAGetFirstSelectedListViewItem<E2KUDVDefinitionTreeListViewItem>();
        if ( listViewItemTag == null )
          return;
        var definitionBase = E2KUDVDefinitionBase.NewDefinition( listViewItemTag.DataType, E2KUDVScopeType.Local );
        XmlHelper.ImportDataByXML( listViewItemTag, definitionBase );
        definitionBase.Parent = listViewItemTag.Parent;
        InternalInsertNewVariable( definitionBase, listViewItem);
      }
    }

    /// <summary>
    /// Adds a definition to both the model and the rows, before the selected row or as first child
    /// of a selected group. Quiet mode skips the dialog, the expansion, the selection and the
    /// change notification, so the drop handler can do these once for many items. A cancelled
    /// dialog leaves everything unchanged.
    /// </summary>
    private void InternalInsertNewVariable( E2KUDVDefinitionBase yNewDefinition, E2KUDVDefinitionTreeListViewItem selectedItem, bool yQuiet = false )
    {
      E2KUDVDefinitionBase E2KUDVDefinitionBase = null;
      if ( yQuiet )
      {
        E2KUDVDefinitionBase = yNewDefinition;
      }
      else
      {
        using ( var editUdvDefinition = new PELMETRADialogEditUDVDefinition( yNewDefinition, _collection.GetNames() ) )
        {
          if ( editUdvDefinition.ShowDialog( this ) == DialogResult.OK )
            E2KUDVDefinitionBase = editUdvDefinition.CurrentDefinition;
        }
      }
      if ( E2KUDVDefinitionBase == null )
        return;
      PELMETRAListViewItemBase objPELMETRAListViewItemBase = null;
      // With no selection, the definition goes to the end of the top-level collection and rows.
      if ( selectedItem == null )
      {
        _collection.Add( E2KUDVDefinitionBase );
        objPELMETRAListViewItemBase = PELMETRAAddListViewItem( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
      }
      else
      {
        if ( selectedItem.Definition.IsGroup )
        {
          // A selected group receives the new definition as its first child in both the model and
          // the rows.
          selectedItem.Definition.AsGroup.Insert( 0, E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = selectedItem.ItemInsert( 0, new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
        }
        else if ( selectedItem.ParentItem is E2KUDVDefinitionTreeListViewItem parentItem )
        {
          // Inside a group, the selected child's position among its siblings is used, so the new
          // definition lands just before it.
          var itemIndex = Array.IndexOf( parentItem.Items, selectedItem );
          parentItem.Definition.AsGroup.Insert( itemIndex, E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = parentItem.ItemInsert( itemIndex, new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
        }
        else
        {
          // At top level, selectedItem.Index is the row index, and the collection index is the
          // number of top-level rows that come before the selected row.
          var index = selectedItem.Index;
          // Example: rows [A, G, g1, B] with B selected at row 3. A and G are the top-level rows
          // before it, so `collectionIndex` is 2, and g1 is not counted because its indent is 1.
          var collectionIndex = 0;
          foreach ( E2KUDVDefinitionTreeListViewItem treeListViewItem in ListView.Items )
          {
            if ( treeListViewItem.IndentCount == 0 && treeListViewItem.Index < index )
              collectionIndex++;
          }
          _collection.Insert( collectionIndex, E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = PELMETRAAddListViewItem( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ), index );
        }
        // Refreshing the selected row updates it after a child was added.
        PELMETRARefreshItem( selectedItem, false );
      }
      if ( yQuiet )
        return;
      PELMETRAExpandAllItems();
      ListView.PELMETRASelectSingleItem( objPELMETRAListViewItemBase, false );
      PELMETRANotifyEventControlValueChanged();
    }

    /// <summary>
    /// Like `InternalInsertNewVariable`, but always appends: as last child of a selected group, as
    /// last child of the selected row's parent group, or at the end of the top level.
    /// </summary>
    private void InternalAppendNewVariable( E2KUDVDefinitionBase yNewDefinition, E2KUDVDefinitionTreeListViewItem selectedItem, bool yQuiet = false )
    {
      E2KUDVDefinitionBase E2KUDVDefinitionBase = null;
      if ( yQuiet )
      {
        E2KUDVDefinitionBase = yNewDefinition;
      }
      else
      {
        using ( var editUdvDefinition = new PELMETRADialogEditUDVDefinition( yNewDefinition, _collection.GetNames() ) )
        {
          if ( editUdvDefinition.ShowDialog( this ) == DialogResult.OK )
            E2KUDVDefinitionBase = editUdvDefinition.CurrentDefinition;
        }
      }
      if ( E2KUDVDefinitionBase == null )
        return;
      PELMETRAListViewItemBase objPELMETRAListViewItemBase = null;
      if ( selectedItem == null )
      {
        _collection.Add( E2KUDVDefinitionBase );
        objPELMETRAListViewItemBase = PELMETRAAddListViewItem( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
      }
      else
      {
        if ( selectedItem.Definition.IsGroup )
        {
          selectedItem.Definition.AsGroup.Add( E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = selectedItem.ItemAdd( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
        }
        else if ( selectedItem.ParentItem is E2KUDVDefinitionTreeListViewItem parentItem )
        {
          parentItem.Definition.AsGroup.Add( E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = parentItem.ItemAdd( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
        }
        else
        {
          _collection.Add( E2KUDVDefinitionBase );
          objPELMETRAListViewItemBase = PELMETRAAddListViewItem( new E2KUDVDefinitionTreeListViewItem( E2KUDVDefinitionBase ) );
        }
        PELMETRARefreshItem( selectedItem, false );
      }
      if ( yQuiet )
        return;
      PELMETRAExpandAllItems();
      ListView.PELMETRASelectSingleItem( objPELMETRAListViewItemBase, false );
      PELMETRANotifyEventControlValueChanged();
    }

    public override void OnPELMETRAContextMenuBeforePopup( PELMETRAContextMenuBeforePopupEventArgs e )
    {
      base.OnPELMETRAContextMenuBeforePopup( e );
    }

    /// <summary>
    /// Dispatches menu entries by name after the base class has handled the click. Every move entry
    /// changes rows first, then rebuilds the model from them, then notifies. Move out and move in
    /// also expand all rows so the new location shows. Names not listed are left to the base.
    /// </summary>
    public override void OnPELMETRAContextMenuItemClicked( PELMETRAContextMenuItemClickedEventArgs e )
    {
      base.OnPELMETRAContextMenuItemClicked( e );
      switch ( e.ClickedItem.Name )
      {
        case "ADDNEW":
          AddNewVariable();
          break;
        case "DUPLICATE":
          DuplicateSelectedVariable();
          break;
        case "MOVEUP":
          PELMETRAMoveSelectedTreeItemUp();
          CorrectGroupDefinitionsStructure();
          PELMETRANotifyEventControlValueChanged();
          break;
        case "MOVEDOWN":
          PELMETRAMoveSelectedTreeItemDown();
          CorrectGroupDefinitionsStructure();
          PELMETRANotifyEventControlValueChanged();
          break;
        case "MOVEOUT":
          PELMETRAMoveSelectedTreeItemUp( true );
          CorrectGroupDefinitionsStructure();
          PELMETRAExpandAllItems();
          PELMETRANotifyEventControlValueChanged();
          break;
        case "MOVEIN":
          PELMETRAMoveSelectedTreeItemDown( true );
          CorrectGroupDefinitionsStructure();
          PELMETRAExpandAllItems();
          PELMETRANotifyEventControlValueChanged();
          break;
        case "COPY":
          PELMETRADragDropHandler.PELMETRADoClipboardCopy( ListView );
          break;
        case "PASTE":
          PELMETRADragDropHandler.PELMETRADoClipboardPaste( ListView );
          break;
      }
    }

    /// <summary>
    /// Offers the selected definitions under the key "E2KUDVDefinitionBase", which the accept and
    /// drop handlers read back. With no selection, nothing is offered.
    /// </summary>
    protected override void OnPELMETRADragDropPreserveData( PELMETRADragDropPreserveDataEventArgs e )
    {
      base.OnPELMETRADragDropPreserveData( e );
      var listViewItemTags = PELMETRAGetSelectedItemTags<E2KUDVDefinitionBase>();
      var objList2 = new IDTaintedList<E2KUDVDefinitionBase>();
      if ( listViewItemTags.Length == 0 )
        return;
      var objList3 = new List<E2KUDVDefinitionBase>();
      foreach ( var objPELMETRAUdvDefinitionBase in listViewItemTags )
      {
        // Groups met so far are collected, and a definition whose parent is one of them is left
        // out. A selected group followed by its selected children is therefore carried as the
        // group alone.
        if ( objPELMETRAUdvDefinitionBase.IsGroup )
          objList2.Add( objPELMETRAUdvDefinitionBase );
        if ( !objList2.Contains( objPELMETRAUdvDefinitionBase.Parent ) )
          objList3.Add( objPELMETRAUdvDefinitionBase );
      }
      e.AddItemsTyped( DragDropEffects.Copy | DragDropEffects.Move, "E2KUDVDefinitionBase", objList3 );
    }

    /// <summary>
    /// Decides which effects a drag or paste may have. The target is the row under the mouse when
    /// dragging and the first selected row when pasting.
    /// </summary>
    protected override void OnPELMETRADragDropAcceptData( PELMETRADragDropAcceptDataEventArgs e )
    {
      base.OnPELMETRADragDropAcceptData( e );
      E2KUDVDefinitionTreeListViewItem definitionTreeListViewItem = null;
      var listViewItem = !e.IsClipboard ? ListView.PELMETRAGetMouseOverItem() : ListView.PELMETRAGetFirstSelectedListViewItem();
      if ( listViewItem != null )
        definitionTreeListViewItem = listViewItem as E2KUDVDefinitionTreeListViewItem;
      var allowedEffects = DragDropEffects.Copy;
      // Paste only allows Copy; dragging also allows Move.
      if ( !e.IsClipboard )
        allowedEffects |= DragDropEffects.Move;
      foreach ( var draggedDefinition in e.PELMETRADataObject["E2KUDVDefinitionBase"].GetItemsAs<E2KUDVDefinitionBase>() )
      {
        // The drop is refused only when the target row is a group that is itself among the carried
        // definitions, e.g. dragging group G onto G.
        if ( draggedDefinition == null || definitionTreeListViewItem == null || !definitionTreeListViewItem.Definition.IsGroup || definitionTreeListViewItem.Definition != draggedDefinition )
          continue;
        allowedEffects = DragDropEffects.None;
        break;
      }
      e.SetAllowedEffectsByAcceptedTypeNames( allowedEffects, "E2KUDVDefinitionBase" );
    }

    /// <summary>
    /// Inserts copies of the carried definitions, not the objects themselves. Dropping on a group
    /// other than the dropped one appends to it; any other target inserts before the target row, or
    /// at top level when there is none. A group dropped onto itself is skipped. Under Move, each
    /// original is removed after its copy is added.
    /// </summary>
    protected override void OnPELMETRADragDropHandleDropOrPaste( PELMETRADragDropHandleDropOrPasteEventArgs e )
    {
      base.OnPELMETRADragDropHandleDropOrPaste( e );
      E2KUDVDefinitionTreeListViewItem selectedItem = null;
      var listViewItem = !e.IsClipboard ? ListView.PELMETRAGetMouseOverItem() : ListView.PELMETRAGetFirstSelectedListViewItem();
      if ( listViewItem != null )
        selectedItem = listViewItem as E2KUDVDefinitionTreeListViewItem;
      var anyAdded = false;
      foreach ( var droppedDefinition in e.PELMETRADataObject["E2KUDVDefinitionBase"].GetItemsAs<E2KUDVDefinitionBase>() )
      {
        if ( droppedDefinition != null )
        {
          if ( selectedItem != null && selectedItem.Definition.IsGroup )
          {
            if ( selectedItem.Definition != droppedDefinition )
            {
              var definitionBase = E2KUDVDefinitionBase.NewDefinition( droppedDefinition.DataType, E2KUDVScopeType.Local );
              XmlHelper.ImportDataByXML( droppedDefinition, definitionBase );
              InternalAppendNewVariable( definitionBase, selectedItem, true );
              anyAdded = true;
              if ( e.GetEffectivEffectsByAcceptedTypeName( "E2KUDVDefinitionBase" ) == DragDropEffects.Move )
                RemoveDefinition( droppedDefinition );
            }
          }
          else
          {
            var definitionBase = E2KUDVDefinitionBase.NewDefinition( droppedDefinition.DataType, E2KUDVScopeType.Local );
            XmlHelper.ImportDataByXML( droppedDefinition, definitionBase );
            InternalInsertNewVariable( definitionBase, selectedItem, true );
            anyAdded = true;
            if ( e.GetEffectivEffectsByAcceptedTypeName( "E2KUDVDefinitionBase" ) == DragDropEffects.Move )
              RemoveDefinition( droppedDefinition );
          }
        }
      }
      // When anything was added, the model is rebuilt from the rows, all rows are expanded and one
      // change is reported.
      if ( !anyAdded )
        return;
      CorrectGroupDefinitionsStructure();
      PELMETRAExpandAllItems();
      PELMETRANotifyEventControlValueChanged();
    }

    /// <summary>
    /// Removes the first row holding `yDefinition`, along with the definition, from its parent
    /// group or from the collection. When no row holds it, nothing changes.
    /// </summary>
    private void RemoveDefinition( E2KUDVDefinitionBase yDefinition)
    {
      foreach ( var treeListViewItem in PELMETRAGetItems<E2KUDVDefinitionTreeListViewItem>() )
      {
        if ( treeListViewItem.Definition != yDefinition)
          continue;
        if ( yDefinition.Parent != null )
        {
          yDefinition.Parent.Remove( yDefinition);
          // The parent's row is looked up by the parent's ID so the child entry can be dropped
          // from it before the row itself is removed.
          var listViewItemByid = PELMETRAGetListViewItemByID<PELMETRAListViewItem>( yDefinition.Parent.ID, false);
          listViewItemByid?.ItemRemove( treeListViewItem );
          PELMETRARemoveItem( treeListViewItem );
        }
        else
        {
          _collection.Remove( yDefinition);
          PELMETRARemoveItem( treeListViewItem );
        }
        break;
      }
    }

    public override void OnE2KXAbleMenuItems( PELMETRAMenuItemEventArgs e )
    {
      base.OnE2KXAbleMenuItems( e );
      // Availability is only updated when the menu is not already open. Copy needs a selection,
      // and Paste is blocked when data changes are prevented.
      if ( e.IsAlreadyOpen )
        return;
      if ( PELMETRAListContextMenu != null )
      {
        PELMETRAListContextMenu.biCopy.Available = SelectedCount > 0;
        PELMETRAListContextMenu.biPaste.Available = !PELMETRAConfig.PreventDataChanges;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }

    /// <summary>
    /// Builds the preview control inside the details panel and sizes the panels, with layout
    /// suspended while this happens. Setting the child index to 0 puts the Fill-docked preview
    /// first in z-order, so it takes the space left by other docked children. A header height of 0
    /// hides the header panel.
    /// </summary>
    private void InitializeComponent()
    {
      ctlPreview = new E2KUDVDefinitionPreviewControl();
      panelDetails.SuspendLayout();
      panelContents.SuspendLayout();
      SuspendLayout();
      panelListe.Size = new System.Drawing.Size( 449, 188 );
      panelDetails.Controls.Add( ctlPreview );
      panelDetails.Location = new System.Drawing.Point( 0, 191 );
      panelDetails.Size = new System.Drawing.Size( 449, 165 );
      panelDetails.Controls.SetChildIndex(  ctlPreview, 0 );
      panelHeader.Size = new System.Drawing.Size( 449, 0 );
      panelContents.Size = new System.Drawing.Size( 449, 356 );
      ctlPreview.AutoSizeColumns = 1;
      ctlPreview.BackColor = System.Drawing.Color.White;
      ctlPreview.ColumnWidth = 424;
      ctlPreview.Dock = DockStyle.Fill;
      ctlPreview.GridLines = true;
      ctlPreview.ItemAlignment = System.Windows.Forms.ListViewAlignment.Top;
      ctlPreview.Location = new System.Drawing.Point( 2, 2 );
      ctlPreview.Name = "ctlPreview";
      ctlPreview.Size = new System.Drawing.Size( 445, 161 );
      ctlPreview.TabIndex = 1;
      Name = "E2KUDVDefinitionListControl";
      Size = new System.Drawing.Size( 477, 398 );
      panelDetails.ResumeLayout( false );
      panelContents.ResumeLayout( false );
      ResumeLayout( false );
      PerformLayout();
    }
  }
}
