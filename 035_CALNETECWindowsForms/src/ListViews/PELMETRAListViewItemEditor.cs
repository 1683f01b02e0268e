/*
 * Overlays a row of edit controls on the selected list view row so its sub-item texts can be
 * edited in place and written back. Binding through ApplyToListView or ApplyToListControl hooks
 * list view events, lets hosts register column descriptors through PELMETRACustomizeColumns, and
 * builds one control per visible header in SetupPanel; headers without a descriptor get a text
 * box, or a label when read-only labels are requested. When exactly one item is selected,
 * PELMETRAShowEditPanel places the panel over it, fills the controls through
 * PELMETRAReadListViewItemData and focuses a column, either at once or after a timer delay. Focus,
 * validation, arrow-key and Ctrl+N handlers write the control texts back through
 * PELMETRAWriteListViewItemData as CallWriteDataBehaviour selects, and raise the editor's events,
 * which are all kept in the component's Events list. Controls and headers are matched by name, and
 * the edit-control handlers act only while the shared _uiEvents status reports enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.Linq;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Labels;
using Timer = System.Windows.Forms.Timer;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.CheckBoxes;
using CALNETEC.Windows.Forms.DropDowns;
using System.CodeDom;

namespace CALNETEC.Windows.Forms.ListViews
{
   /// <summary>
   /// Implements IReadOnlyControllable through the ReadOnly property; while it is true, reading,
   /// writing, showing and hiding the panel, and the list view selection, click, scroll and header
   /// handlers all return early.
   /// </summary>
   public class PELMETRAListViewItemEditor : Component, IReadOnlyControllable
   {
      #region Methods

      /// <summary>
      /// Every event of this component keeps its handlers in the inherited Component.Events list
      /// under its own private key object, with a protected IsHooked check and a private Raise
      /// helper that invokes the delegate only when one is registered. This one is raised by
      /// ApplyToListView and PELMETRAApplyColumnsAndSetupPanel just before SetupPanel, with the
      /// editor itself as sender, so handlers can register column descriptors through the
      /// PELMETRAAdd methods.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("Wird von SetupPanel() aufgerufen")]
      public event PELMETRAListViewItemEditorEventHandler PELMETRACustomizeColumns
      {
         add { Events.AddHandler(_eventKeyPELMETRACustomizeColumns, value); }
         remove { Events.RemoveHandler(_eventKeyPELMETRACustomizeColumns, value); }
      }

      /// <summary>
      /// True once at least one handler is registered; the event list yields null for a key that
      /// has no handlers.
      /// </summary>
      protected bool IsHookedPELMETRACustomizeColumns()
      {
         return Events[_eventKeyPELMETRACustomizeColumns] != null;
      }

      private void RaisePELMETRACustomizeColumns(object ySender, PELMETRAListViewItemEditorEventArgs yArgs)
      {
         // The as cast yields null when nothing is registered, which the null check below turns
         // into a no-op.
         PELMETRAListViewItemEditorEventHandler eventHandler = Events[_eventKeyPELMETRACustomizeColumns] as PELMETRAListViewItemEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from editControl_KeyUp when Ctrl+N is released after its key-down was seen in a
      /// trapped edit control, right after the current item has been written back.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("Erzeuge eine neue Zeile, Strg-N wurde gedrückt!")]
      public event EventHandler AddNewListViewItem
      {
         add { Events.AddHandler(_eventKeyAddNewListViewItem, value); }
         remove { Events.RemoveHandler(_eventKeyAddNewListViewItem, value); }
      }

      protected bool IsHookedAddNewListViewItem()
      {
         return Events[_eventKeyAddNewListViewItem] != null;
      }

      private void RaiseAddNewListViewItem(object ySender, EventArgs yArgs)
      {
         EventHandler eventHandler = Events[_eventKeyAddNewListViewItem] as EventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised only when the write was not cancelled, after the control texts have been copied
      /// into the sub-items; it gets fresh arguments, so setting Cancel there changes nothing.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("Kommt nach den WriteData, Cancel ist unwirksam")]
      public event PELMETRAListViewEditorItemEventHandler AfterWriteListViewItemData
      {
         add { Events.AddHandler(_eventKeyAfterWriteListViewItemData, value); }
         remove { Events.RemoveHandler(_eventKeyAfterWriteListViewItemData, value); }
      }

      protected bool IsHookedAfterWriteListViewItemData()
      {
         return Events[_eventKeyAfterWriteListViewItemData] != null;
      }

      private void RaiseAfterWriteListViewItemData(object ySender, PELMETRAListViewEditorItemEventArgs yArgs)
      {
         PELMETRAListViewEditorItemEventHandler eventHandler = Events[_eventKeyAfterWriteListViewItemData] as PELMETRAListViewEditorItemEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised by a mouse click with an X position below 16 while an item is selected; the edit
      /// panel is hidden first.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("Item Öffnen")]
      public event PELMETRAListViewEditorItemEventHandler OpenListViewItemData
      {
         add { Events.AddHandler(_eventKeyOpenListViewItemData, value); }
         remove { Events.RemoveHandler(_eventKeyOpenListViewItemData, value); }
      }

      protected bool IsHookedOpenListViewItemData()
      {
         return Events[_eventKeyOpenListViewItemData] != null;
      }

      private void RaiseOpenListViewItemData(object ySender, PELMETRAListViewEditorItemEventArgs yArgs)
      {
         PELMETRAListViewEditorItemEventHandler eventHandler = Events[_eventKeyOpenListViewItemData] as PELMETRAListViewEditorItemEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised at the start of OnPELMETRAReadListViewItemData. Setting Cancel skips filling the
      /// controls, though the item still becomes LastEditedItem; setting ReadOnly on the arguments
      /// makes every visible column read-only for this item.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("mit Cancel==true kann man das Defaultverhalten abstellen")]
      public event PELMETRAListViewEditorItemEventHandler ReadListViewItemData
      {
         add { Events.AddHandler(_eventKeyReadListViewItemData, value); }
         remove { Events.RemoveHandler(_eventKeyReadListViewItemData, value); }
      }

      protected bool IsHookedReadListViewItemData()
      {
         return Events[_eventKeyReadListViewItemData] != null;
      }

      private void RaiseReadListViewItemData(object ySender, PELMETRAListViewEditorItemEventArgs yArgs)
      {
         PELMETRAListViewEditorItemEventHandler eventHandler = Events[_eventKeyReadListViewItemData] as PELMETRAListViewEditorItemEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised at the start of OnPELMETRAWriteListViewItemData. Setting Cancel skips copying the
      /// control texts into the sub-items, skips AfterWriteListViewItemData and leaves the panel
      /// marked as changed.
      /// </summary>
      [Category("PELMETRAListViewItemEditor"), Description("mit Cancel==true kann man das Defaultverhalten abstellen")]
      public event PELMETRAListViewEditorItemEventHandler WriteListViewItemData
      {
         add { Events.AddHandler(_eventKeyWriteListViewItemData, value); }
         remove { Events.RemoveHandler(_eventKeyWriteListViewItemData, value); }
      }

      protected bool IsHookedWriteListViewItemData()
      {
         return Events[_eventKeyWriteListViewItemData] != null;
      }

      private void RaiseWriteListViewItemData(object ySender, PELMETRAListViewEditorItemEventArgs yArgs)
      {
         PELMETRAListViewEditorItemEventHandler eventHandler = Events[_eventKeyWriteListViewItemData] as PELMETRAListViewEditorItemEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised once per created control in SetupPanel, before the control is added to the panel;
      /// standard text box and label columns pass no column descriptor.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlCreated
      {
         add { Events.AddHandler(_eventKeyEditControlCreated, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlCreated, value); }
      }

      protected bool IsHookedEditControlCreated()
      {
         return Events[_eventKeyEditControlCreated] != null;
      }

      private void RaiseEditControlCreated(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlCreated] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }


      /// <summary>
      /// Raised from editControl_TextChanged after the panel has been marked as changed and before
      /// the new text is recorded in the values table.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlTextChanged
      {
         add { Events.AddHandler(_eventKeyEditControlTextChanged, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlTextChanged, value); }
      }

      protected bool IsHookedEditControlTextChanged()
      {
         return Events[_eventKeyEditControlTextChanged] != null;
      }

      private void RaiseEditControlTextChanged(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlTextChanged] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from editControl_Validated; a write may follow when CallWriteDataBehaviour includes
      /// EditControlValidated.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlValidated
      {
         add { Events.AddHandler(_eventKeyEditControlValidated, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlValidated, value); }
      }

      protected bool IsHookedEditControlValidated()
      {
         return Events[_eventKeyEditControlValidated] != null;
      }

      private void RaiseEditControlValidated(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlValidated] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }


      /// <summary>
      /// Raised from editControl_Enter after the control's read-only state has been reset from its
      /// column header.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlEnter
      {
         add { Events.AddHandler(_eventKeyEditControlEnter, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlEnter, value); }
      }

      protected bool IsHookedEditControlEnter()
      {
         return Events[_eventKeyEditControlEnter] != null;
      }

      private void RaiseEditControlEnter(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlEnter] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from editControl_Leave before the panel-leave check and before any write triggered
      /// by the EditControlLeave flag.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlLeave
      {
         add { Events.AddHandler(_eventKeyEditControlLeave, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlLeave, value); }
      }

      protected bool IsHookedEditControlLeave()
      {
         return Events[_eventKeyEditControlLeave] != null;
      }

      private void RaiseEditControlLeave(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlLeave] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from editControl_GotFocus after the column under edit has been highlighted in the
      /// list view.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlGotFocus
      {
         add { Events.AddHandler(_eventKeyEditControlGotFocus, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlGotFocus, value); }
      }

      protected bool IsHookedEditControlGotFocus()
      {
         return Events[_eventKeyEditControlGotFocus] != null;
      }

      private void RaiseEditControlGotFocus(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlGotFocus] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from editControl_LostFocus; with the default CallWriteDataBehaviour it is followed
      /// by a write of LastEditedItem.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlLostFocus
      {
         add { Events.AddHandler(_eventKeyEditControlLostFocus, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlLostFocus, value); }
      }

      protected bool IsHookedEditControlLostFocus()
      {
         return Events[_eventKeyEditControlLostFocus] != null;
      }

      private void RaiseEditControlLostFocus(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlLostFocus] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised when an edit control gets focus and the panel then contains the focus.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event EventHandler EnterEditPanel
      {
         add { Events.AddHandler(_eventKeyEnterEditPanel, value); }
         remove { Events.RemoveHandler(_eventKeyEnterEditPanel, value); }
      }

      protected bool IsHookedEnterEditPanel()
      {
         return Events[_eventKeyEnterEditPanel] != null;
      }

      private void RaiseEnterEditPanel(object ySender, EventArgs yArgs)
      {
         EventHandler eventHandler = Events[_eventKeyEnterEditPanel] as EventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised from an edit control's Leave handler when the focus is no longer anywhere inside
      /// the panel.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event EventHandler LeaveEditPanel
      {
         add { Events.AddHandler(_eventKeyLeaveEditPanel, value); }
         remove { Events.RemoveHandler(_eventKeyLeaveEditPanel, value); }
      }

      protected bool IsHookedLeaveEditPanel()
      {
         return Events[_eventKeyLeaveEditPanel] != null;
      }

      private void RaiseLeaveEditPanel(object ySender, EventArgs yArgs)
      {
         EventHandler eventHandler = Events[_eventKeyLeaveEditPanel] as EventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised only for check boxes in descriptor columns that trap edit events and that also
      /// implement IE2KListViewEditorControl; the panel is marked as changed first.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlCheckStateChange
      {
         add { Events.AddHandler(_eventKeyEditControlCheckStateChange, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlCheckStateChange, value); }
      }

      protected bool IsHookedEditControlCheckStateChange()
      {
         return Events[_eventKeyEditControlCheckStateChange] != null;
      }

      private void RaiseEditControlCheckStateChange(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlCheckStateChange] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised when an IE2KListViewEditorControl in a trapping descriptor column reports
      /// E2KLVEValueControlChanged.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlControlValueChanged
      {
         add { Events.AddHandler(_eventKeyEditControlControlValueChanged, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlControlValueChanged, value); }
      }

      protected bool IsHookedEditControlControlValueChanged()
      {
         return Events[_eventKeyEditControlControlValueChanged] != null;
      }

      private void RaiseEditControlControlValueChanged(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlControlValueChanged] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Raised for notifications of descriptor controls that do not trap edit events but implement
      /// IE2KEventNotifier, provided the sender also implements IE2KListViewEditorControl.
      /// </summary>
      [Category("PELMETRAListViewItemEditor")]
      public event PELMETRAListViewEditorEventHandler EditControlPELMETRAEventOccurred
      {
         add { Events.AddHandler(_eventKeyEditControlPELMETRAEventOccurred, value); }
         remove { Events.RemoveHandler(_eventKeyEditControlPELMETRAEventOccurred, value); }
      }

      protected bool IsHookedEditControlPELMETRAEventOccurred()
      {
         return Events[_eventKeyEditControlPELMETRAEventOccurred] != null;
      }

      private void RaiseEditControlPELMETRAEventOccurred(object ySender, PELMETRAListViewEditorEventArgs yArgs)
      {
         PELMETRAListViewEditorEventHandler eventHandler = Events[_eventKeyEditControlPELMETRAEventOccurred] as PELMETRAListViewEditorEventHandler;
         if (eventHandler != null)
         { eventHandler(ySender, yArgs); }
      }

      /// <summary>
      /// Hidden from the designer; set at run time to switch the editor between editable and inert.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool ReadOnly
      {
         get { return _readOnly; }
         set
         {
            _readOnly = value;
            XShowReadOnly();
         }
      }

      private void XShowReadOnly()
      {
      }

      /// <summary>
      /// Tested with HasFlag by the Leave, LostFocus and Validated handlers of the edit controls,
      /// so several triggers can be combined; each set flag writes LastEditedItem back when its
      /// event fires. The default writes on LostFocus only.
      /// </summary>
      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Category("PELMETRAListViewEditor"), DefaultValue(PELMETRAListViewEditorCallWriteData.EditControlLostFocus)]
      public PELMETRAListViewEditorCallWriteData CallWriteDataBehaviour
      {
         get { return _callWriteDataBehaviour; }
         set { _callWriteDataBehaviour = value; }
      }

      /// <summary>
      /// Direct focuses the chosen column as soon as the panel is shown, DelayTimer defers that
      /// through the multi-purpose timer, and UserDefined focuses nothing.
      /// </summary>
      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Category("PELMETRAListViewEditor"), DefaultValue(PELMETRAListViewEditorFocusMode.Direct)]
      public PELMETRAListViewEditorFocusMode FocusMode
      {
         get { return _focusMode; }
         set { _focusMode = value; }
      }

      /// <summary>
      /// Interval in milliseconds for the delayed focus of FocusMode.DelayTimer. It is handed to a
      /// WinForms Timer, whose Interval setter rejects values below 1.
      /// </summary>
      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Category("PELMETRAListViewEditor"), DefaultValue(100)]
      public int TimerFocusDeylayMS
      {
         get { return _timerFocusDeylayMS; }
         set { _timerFocusDeylayMS = value; }
      }

      /// <summary>
      /// Setting the colour rebuilds the panel at once when a list view is bound, which replaces
      /// the texts shown until the next read.
      /// </summary>
      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Category("PELMETRAListViewEditor"), DefaultValue(typeof(Color), "Color.AliceBlue")]
      public Color ItemEditBackColor
      {
         get { return _itemEditBackColor; }
         set
         {
            _itemEditBackColor = value;
            PELMETRAApplyColumnsAndSetupPanel();
         }
      }

      [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Category("PELMETRAListViewEditor"), DefaultValue(typeof(Color), "Color.WhiteSmoke")]
      public Color ItemReadOnlyBackColor
      {
         get { return _itemReadOnlyBackColor; }
         set
         {
            _itemReadOnlyBackColor = value;
            PELMETRAApplyColumnsAndSetupPanel();
         }
      }

      /// <summary>
      /// Assigned to the editor form of multi-line popup columns when SetupPanel creates their
      /// controls; setting it later takes effect at the next SetupPanel.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRAContextMenuStrip MultiLineDialogContextMenuStrip
      {
         get { return _mtxDialogContextMenuStrip; }
         set { _mtxDialogContextMenuStrip = value; }
      }

      /// <summary>
      /// The panel overlaid on the selected row; it holds one control per visible column, each
      /// named after its column header.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRAPanel NativeEditPanel
      {
         get { return panelEdit; }
      }

      /// <summary>
      /// Fixed by ApplyToListView; when true, read-only standard columns get labels instead of
      /// read-only text boxes.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool UseLabelsForReadOnlyColumns
      {
         get { return _useLabelsForReadOnlyColumns; }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRAListView ListView
      {
         get { return listView; }
      }

      /// <summary>
      /// Set when the panel is shown for a single selected item and cleared when the selection is
      /// not exactly one item; LastEditedItem instead follows the last read.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRAListViewItem SelectedItem
      {
         get { return _selectedItem; }
      }

      /// <summary>
      /// Returns default(T) when no item is selected or the item is not a T; for example
      /// SelectedItemAs&lt;string&gt;() gives null, since a list view item is never a string.
      /// </summary>
      public T SelectedItemAs<T>()
      {
         T item = default(T);
         if (SelectedItem != null)
         {
            object s = SelectedItem;
            if (s is T)
            { item = (T)s; }
         }
         return item;
      }

      /// <summary>
      /// Same as SelectedItemAs but tests the item's Tag; a Tag of 5 asked for as string gives
      /// null, asked for as int gives 5.
      /// </summary>
      public T SelectedTagAs<T>()
      {
         T item = default(T);
         if (SelectedItem != null)
         {
            object s = SelectedItem.Tag;
            if (s is T)
            { item = (T)s; }
         }
         return item;
      }

      /// <summary>
      /// Assigned at the end of every read, including reads of null and reads cancelled by
      /// ReadListViewItemData, and used as the target of the parameterless write and of the
      /// edit-control handlers.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public PELMETRAListViewItem LastEditedItem
      {
         get { return _lastEditedItem; }
      }

      public T LastEditedItemAs<T>()
      {
         T item = default(T);
         if (LastEditedItem != null)
         {
            object s = LastEditedItem;
            if (s is T)
            { item = (T)s; }
         }
         return item;
      }

      /// <summary>
      /// Tag counterpart of LastEditedItemAs; gives default(T) when there is no item or its Tag is
      /// not a T.
      /// </summary>
      public T LastEditedTagAs<T>()
      {
         T item = default(T);
         if (LastEditedItem != null)
         {
            object s = LastEditedItem.Tag;
            if (s is T)
            { item = (T)s; }
         }
         return item;
      }

      /// <summary>
      /// Looks up the descriptor registered for a column header name through the table's
      /// single-argument indexer.
      /// </summary>
      public PELMETRAListViewEditorColumnDescriptor this[string yColumnName]
      {
         get { return _htxColumns[yColumnName]; }
      }

      /// <summary>
      /// Adding a descriptor with an existing name replaces the previous one; the panel is not
      /// rebuilt until SetupPanel or PELMETRAApplyColumnsAndSetupPanel runs.
      /// </summary>
      public void PELMETRAAddTexBoxColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRATextBox(yColumnName);
      }

      public void PELMETRAAddComboBoxColumn(string yColumnName, AnnotatedList yDataSource, ComboBoxStyle yDropDownStyle)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAComboBox(yColumnName, yDataSource, yDropDownStyle);
      }

      /// <summary>
      /// Same as the overload above with a null data source.
      /// </summary>
      public void PELMETRAAddComboBoxColumn(string yColumnName, ComboBoxStyle yDropDownStyle)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAComboBox(yColumnName, null, yDropDownStyle);
      }

      public void PELMETRAAddDateDropDownColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRADateDropDown(yColumnName);
      }

      public void PELMETRAAddListDropDownColumn(string yColumnName, AnnotatedList yDataSource,
                                            ComboBoxStyle yDropDownStyle)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAListDropDown(yColumnName, yDataSource,
                                                                               yDropDownStyle);
      }

      public void PELMETRAAddCurrencyTexBoxColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRACurrencyTextBox(yColumnName);
      }

      /// <summary>
      /// Decimal columns use the same currency text box descriptor as
      /// PELMETRAAddCurrencyTexBoxColumn.
      /// </summary>
      public void PELMETRAAddDecimalTexBoxColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRACurrencyTextBox(yColumnName);
      }

      public void PELMETRAAddIntegerTexBoxColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAIntegerTextBox(yColumnName);
      }

      public void PELMETRAAddMultiLineTextDropDownColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAMultiLineTextDropDown(yColumnName);
      }

      public void PELMETRAAddMultiLineTextPopupControl(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAMultiLineTextPopupControl(yColumnName);
      }

      public void PELMETRAAddCheckBoxColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRACheckBox(yColumnName);
      }

      public void PELMETRAAddLabelColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRALabel(yColumnName);
      }

      public void PELMETRAAddCheckedLabelColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRACheckedLabel(yColumnName);
      }


      public void PELMETRAAddStateLabelColumn(string yColumnName)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.PELMETRAStateLabel(yColumnName);
      }

      /// <summary>
      /// The yTrapEditEvents flag decides in SetupPanel whether the control is wired to the
      /// editor's key, focus, text and value handlers or, when it implements IE2KEventNotifier,
      /// only to its notification event.
      /// </summary>
      public void PELMETRAAddCustomColumn(string yColumnName, IE2KListViewEditorControl yCustomControl, bool yTrapEditEvents)
      {
         _htxColumns[yColumnName] = PELMETRAListViewEditorColumnDescriptor.CustomControl(yColumnName, yCustomControl, yTrapEditEvents);
      }

      /// <summary>
      /// Once the descriptor is gone, the next SetupPanel gives that column a standard text box, or
      /// a label when it is read-only and labels are used.
      /// </summary>
      public void PELMETRARemoveColumnDescriptor(string yColumnName)
      {
         _htxColumns.Remove(yColumnName);
      }

      public void PELMETRAReadListViewItemData(PELMETRAListViewItem yLVI)
      {
         OnPELMETRAReadListViewItemData(yLVI);
      }

      /// <summary>
      /// Writes the item the panel was last filled from by a read.
      /// </summary>
      public void PELMETRAWriteListViewItemData()
      {
         PELMETRAWriteListViewItemData(LastEditedItem);
      }

      public void PELMETRAWriteListViewItemData(PELMETRAListViewItem yLVI)
      {
         OnPELMETRAWriteListViewItemData(yLVI);
      }

      /// <summary>
      /// Copies the sub-item texts of yLVI into the panel controls, column by column in
      /// PELMETRAColumnHeaders order, skipping invisible headers. The work runs inside a
      /// PushPopSection scope of _uiEvents, the same status whose Enabled flag each edit-control
      /// handler checks before reacting. Any exception is written to DebugLogE and swallowed, which
      /// also skips the updates of LastEditedItem and the changed flag below.
      /// </summary>
      protected virtual void OnPELMETRAReadListViewItemData(PELMETRAListViewItem yLVI)
      {
         if (_readOnly)
         { return; }

         using (_uiEvents.PushPopSection())
         {
            try
            {
               if (yLVI != null)
               {
                  E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "OnPELMETRAReadListViewItemData");

                  PELMETRAListViewEditorItemEventArgs args = new PELMETRAListViewEditorItemEventArgs(yLVI);
                  RaiseReadListViewItemData(this, args);
                  if (!args.Cancel)
                  {
                     // The values table is rebuilt from scratch so it holds only the columns
                     // filled by this read.
                     _htxValuesByName.Clear();

                     foreach (PELMETRAListViewColumnHeader lvch in listView.PELMETRAColumnHeaders)
                     {
                        if (lvch.Visible)
                        {
                           // Descriptor columns are filled through IE2KListViewEditorControl; a
                           // control that does not implement it is left as it is.
                           if (_htxColumns.ContainsKey(lvch.Name))
                           {
                              IE2KListViewEditorControl lve = panelEdit.Controls[lvch.Name] as IE2KListViewEditorControl;
                              if (lve != null)
                              {
                                 // Values are taken from the effective header's sub-item index,
                                 // not from the header's position in PELMETRAColumnHeaders.
                                 lve.LVEText = yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Text;
                                 // Either the header or the read handler can make a column
                                 // read-only, and the back colour follows the result.
                                 lve.LVEReadOnly = lvch.ReadOnly || args.ReadOnly;
                                 lve.LVEBackColor = lve.LVEReadOnly ? ItemReadOnlyBackColor : ItemEditBackColor;
                                 _htxValuesByName[lvch.Name] = lve.LVEText;
                              }
                           }
                           else
                           {
                              // This branch handles labels only: with labels enabled SetupPanel
                              // made labels for header-read-only columns, whereas a column made
                              // read-only by the read handler alone still has a text box, fails
                              // the label test and drops through to the text box path below.
                              if (args.ReadOnly || lvch.ReadOnly)
                              {
                                 if (UseLabelsForReadOnlyColumns && panelEdit.Controls[lvch.Name] is PELMETRALabel)
                                 {
                                    PELMETRALabel lbl = panelEdit.Controls[lvch.Name] as PELMETRALabel;
                                    if (lbl == null)
                                    { continue; }

                                    // For state-image columns the sub-item Tag is cast to string
                                    // and shown as the label's image, centred with no text; a
                                    // non-null Tag of another type makes the cast throw, and the
                                    // exception handler then ends the whole read.
                                    if (lvch.ColumnTyp == PELMETRAListViewColumnType.StateImage)
                                    {
                                       string s = (string)yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Tag;
                                       lbl.PELMETRASetImageAndText(s, "", ContentAlignment.MiddleCenter);
                                       continue;
                                    }
                                    lbl.Text = yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Text;
                                    // A string Tag also serves as the label's tool tip.
                                    if (yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Tag is string)
                                    {
                                       toolTip.SetToolTipText(lbl, (string)yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Tag);
                                    }
                                    _htxValuesByName[lvch.Name] = lbl.Text;

                                    continue;
                                 }
                              }

                              PELMETRATextBox txt = panelEdit.Controls[lvch.Name] as PELMETRATextBox;
                              if (txt != null)
                              {
                                 txt.SetTextProgrammatically(yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Text);
                                 // This state decides in the write whether the text is copied
                                 // back, though editControl_Enter and XFocusEditControl reset it
                                 // to the header's own flag when the control is entered or
                                 // focused.
                                 txt.ReadOnly = lvch.ReadOnly || args.ReadOnly;
                                 txt.BackColor = txt.ReadOnly ? ItemReadOnlyBackColor : ItemEditBackColor;
                                 _htxValuesByName[lvch.Name] = txt.Text;
                              }
                           }
                        }
                     }
                  }
               }
               // Runs even when yLVI is null or the read was cancelled, so a null read clears
               // LastEditedItem and every completed read clears the changed flag.
               _lastEditedItem = yLVI;
               _panelEditDataChanged = false;
            }
            catch (Exception x)
            {
               DebugLogE.WriteLine(new ExceptionInfo(x));
            }
         }
      }

      /// <summary>
      /// Mirror of the read: after WriteListViewItemData, each visible column's control text is
      /// recorded in the values table and copied into the sub-item at the effective header index
      /// when the control is available and not read-only. Exceptions are logged and swallowed,
      /// leaving the changed flag set.
      /// </summary>
      protected virtual void OnPELMETRAWriteListViewItemData(PELMETRAListViewItem yLVI)
      {
         if (_readOnly)
         { return; }

         using (_uiEvents.PushPopSection())
         {
            try
            {
               if (yLVI != null)
               {
                  E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "OnPELMETRAWriteListViewItemData");
                  PELMETRAListViewEditorItemEventArgs args = new PELMETRAListViewEditorItemEventArgs(yLVI);
                  RaiseWriteListViewItemData(this, args);
                  if (!args.Cancel)
                  {
                     foreach (PELMETRAListViewColumnHeader lvch in listView.PELMETRAColumnHeaders)
                     {
                        if (lvch.Visible)
                        {
                           if (_htxColumns.ContainsKey(lvch.Name))
                           {
                              // Expects every visible descriptor column to have a control
                              // implementing IE2KListViewEditorControl in the panel, as SetupPanel
                              // builds from the same descriptor table.
                              IE2KListViewEditorControl lve = panelEdit.Controls[lvch.Name] as IE2KListViewEditorControl;
                              _htxValuesByName[lvch.Name] = lve.LVEText;
                              if (lve.LVEAvailable && !lve.LVEReadOnly)
                              { yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Text = lve.LVEText; }
                           }
                           else
                           {
                              // Header-read-only columns are skipped only when they are labels;
                              // with labels off they are read-only text boxes, and the ReadOnly
                              // test below keeps them from being written.
                              if (!lvch.ReadOnly || !UseLabelsForReadOnlyColumns)
                              {
                                 PELMETRATextBox txt = panelEdit.Controls[lvch.Name] as PELMETRATextBox;
                                 _htxValuesByName[lvch.Name] = txt.Text;

                                 // Only controls that report Available and are not read-only
                                 // overwrite the sub-item; the others still have their text
                                 // recorded above.
                                 if (txt.Available && !txt.ReadOnly)
                                 { yLVI.SubItems[lvch.ColumnHeaderEffective.Index].Text = txt.Text; }
                              }
                           }
                        }
                     }
                     // Raised only on this non-cancelled path.
                     RaiseAfterWriteListViewItemData(this, new PELMETRAListViewEditorItemEventArgs(yLVI));
                     _panelEditDataChanged = false;
                  }
               }
            }
            catch (Exception x)
            {
               DebugLogE.WriteLine(new ExceptionInfo(x));
            }
         }
      }

      /// <summary>
      /// Can be called from any thread and re-enters itself on the list view's UI thread through
      /// Invoke. Hiding the panel and focusing the list view moves focus out of any edit control,
      /// so the focus and validation handlers can write the item according to
      /// CallWriteDataBehaviour.
      /// </summary>
      public void ForceValidation()
      {
         if (listView.InvokeRequired)
         {
            listView.Invoke(new MethodInvoker(ForceValidation));
            return;
         }

         E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "ForceValidation");
         PELMETRAHideEditPanel();
         listView.Focus();
      }

      /// <summary>
      /// Diese Methode bindet das PELMETRAListViewItemEditor an die übergeben PELMETRAList Control an
      /// und registriert folgende Event-Handler:
      /// - Leave-Event --> Verstecken des EditPanels des ListViewEditors
      /// </summary>
      /// <param name="yListControl">Das List-Control, dessen ListView bearbeitet wird</param>
      public void ApplyToListControl(PELMETRAListControl yListControl, bool yUseLabelForReadOnlyColumns)
      {
         // Binding happens only while CALNETECRunMode.Active is true; otherwise the call does
         // nothing.
         if (CALNETECRunMode.Active)
         {
            ApplyToListView(yListControl.ListView, yUseLabelForReadOnlyColumns);
            listControl = yListControl;
            listControl.Enter += listControl_Enter;
            // Leaving the whole list control hides the edit panel.
            listControl.Leave += listControl_Leave;
         }
      }

      private void listControl_Leave(object sender, EventArgs e)
      {
         PELMETRAHideEditPanel();
      }

      private void listControl_Enter(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// Diese Methode bindet das PELMETRAListViewItemEditor an die übergeben PELMETRAListView-Control an
      /// und registriert folgende Event-Handler:
      /// - SelectedIndexChanged-Event --> Anzeigen des EditPanels
      /// - ListViewMouseClick-Event --> Anzeigen des EditPanels bzw. Öffnen des Items
      /// - ListViewScrollOccurred-Event --> Verstecken des EditPanels
      /// - ColumnHeadersInteractiveChanged-Event --> Neuaufbau des Edit-Panels
      /// - ColumnHeadersAfterUpdateByResize-Event --> Anpassen der Breiten im Edit-Panel
      /// </summary>
      public void ApplyToListView(PELMETRAListView yListView, bool yUseLabelForReadOnlyColumns)
      {
         // Same run-mode guard as ApplyToListControl.
         if (CALNETECRunMode.Active)
         {
            // Rebinding first detaches the handlers from the previous list view and clears the
            // panel's controls.
            if (listView != null)
            { RemoveFromListView(); }

            listView = yListView;
            // Header clicks and column reordering are switched off, while the panel lays out its
            // controls in the fixed order of PELMETRAColumnHeaders.
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView.AllowColumnReorder = false;
            listView.GotFocus += listView_GotFocus;
            listView.SelectedIndexChanged += listView_SelectedIndexChanged;
            listView.PELMETRAListViewMouseClick += listView_PELMETRAListViewMouseClick;
            listView.PELMETRAListViewScrollOccurred += listView_PELMETRAListViewScrollOccurred;

            listView.PELMETRAColumnHeadersInteractiveChanged += listView_PELMETRAColumnHeadersInteractiveChanged;
            listView.PELMETRAColumnHeadersAfterUpdateByResize += listView_PELMETRAColumnHeadersAfterUpdateByResize;

            _useLabelsForReadOnlyColumns = yUseLabelForReadOnlyColumns;

            // Customisation must come before SetupPanel, which chooses each column's control from
            // the descriptors registered by then.
            RaisePELMETRACustomizeColumns(this, new PELMETRAListViewItemEditorEventArgs(this));
            SetupPanel();

            // The panel becomes a sibling of the list view in the same parent, so its Left and Top
            // are computed from the list view's own Left and Top; undocked, those values can be
            // set freely, and BringToFront keeps it above the list view.
            listView.Parent.Controls.Add(panelEdit);
            panelEdit.Visible = false;
            panelEdit.Dock = DockStyle.None;
            panelEdit.BringToFront();
            panelEdit.VisibleChanged += panelEdit_VisibleChanged;
         }
      }

      private void panelEdit_VisibleChanged(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// Detaches the six list view handlers hooked by ApplyToListView and empties the panel; the
      /// list control's Enter and Leave handlers stay attached.
      /// </summary>
      private void RemoveFromListView()
      {
         listView.GotFocus -= listView_GotFocus;
         listView.SelectedIndexChanged -= listView_SelectedIndexChanged;
         listView.PELMETRAListViewMouseClick -= listView_PELMETRAListViewMouseClick;
         listView.PELMETRAListViewScrollOccurred -= listView_PELMETRAListViewScrollOccurred;
         listView.PELMETRAColumnHeadersInteractiveChanged -= listView_PELMETRAColumnHeadersInteractiveChanged;
         listView.PELMETRAColumnHeadersAfterUpdateByResize -= listView_PELMETRAColumnHeadersAfterUpdateByResize;

         panelEdit.Controls.Clear();
      }

      /// <summary>
      /// Re-raises PELMETRACustomizeColumns and rebuilds the panel; before any list view is bound
      /// it does nothing, so the colour setters only store the colour then.
      /// </summary>
      public void PELMETRAApplyColumnsAndSetupPanel()
      {
         if (listView != null)
         {
            RaisePELMETRACustomizeColumns(this, new PELMETRAListViewItemEditorEventArgs(this));
            SetupPanel();
         }
      }

      /// <summary>
      /// Rebuilds without raising PELMETRACustomizeColumns, so descriptors stay as they are; it
      /// needs a bound list view.
      /// </summary>
      public void PELMETRASetupPanel()
      {
         SetupPanel();
      }

      /// <summary>
      /// Recreates one control per visible header, laid out left to right in header order: the
      /// registered descriptor's control where one exists, otherwise a label for read-only columns
      /// when labels are used, else a text box. Each control gets the header's name, which every
      /// later lookup in the panel and in PELMETRAColumnHeaders relies on, and holds only that name
      /// as text until the next read.
      /// </summary>
      private void SetupPanel()
      {
         // Focus goes to the list view before the panel's controls are removed, moving it out of
         // any edit control about to be cleared.
         listView.Focus();

         using (_uiEvents.PushPopSection())
         {
            panelEdit.Controls.Clear();

            // With a small image list the panel starts right of the image area, taken as the first
            // column's width, or 20 pixels when there is at most one column. Example: a list view
            // at Left 10, 500 wide, first column 24 wide, scroll bar 17 wide gives panel Left 10 +
            // 24 + 2 = 36 and Width 500 - 24 - 4 - 17 = 455.
            int imgWidth = 0;
            if (listView.SmallImageList != null)
            {
               if (ListView.Columns.Count <= 1)
               { imgWidth = 20; }
               else { imgWidth = ListView.Columns[0].Width; }
            }

            panelEdit.Left = listView.Left + imgWidth + 2;
            panelEdit.Width = listView.Width - imgWidth - 4 - SystemInformation.VerticalScrollBarWidth;

            // Counts all controls created so far; the first visible column's control is narrowed
            // by the image width, so a 120 pixel header with a 24 pixel image area gives a 96
            // pixel control.
            int _iColumnsProcessed = 0;
            foreach (PELMETRAListViewColumnHeader lvch in listView.PELMETRAColumnHeaders)
            {
               if (lvch.Visible)
               {
                  Control ctrl;
                  if (_htxColumns.ContainsKey(lvch.Name))
                  {
                     //Special Columns
                     PELMETRAListViewEditorColumnDescriptor dsc = _htxColumns[lvch.Name];
                     ctrl = dsc.GetEditControl();
                     ctrl.Name = lvch.Name;
                     ctrl.Text = lvch.Name;
                     ctrl.Dock = DockStyle.Left;
                     ctrl.Width = lvch.Width + (_iColumnsProcessed++ == 0 ? -imgWidth : 0);
                     if (ctrl is IReadOnlyControllable)
                     { (ctrl as IReadOnlyControllable).ReadOnly = lvch.ReadOnly; }

                     ctrl.BackColor = lvch.ReadOnly ? ItemReadOnlyBackColor : ItemEditBackColor;

                     // Trapping descriptors get the same key, focus, text and validation handlers
                     // as standard text boxes, plus value-change and check-state hooks where the
                     // control supports them.
                     if (dsc.TrapEditEvents)
                     {
                        ctrl.KeyDown += editControl_KeyDown;
                        ctrl.KeyUp += editControl_KeyUp;
                        ctrl.Enter += editControl_Enter;
                        ctrl.Leave += editControl_Leave;
                        ctrl.GotFocus += editControl_GotFocus;
                        ctrl.TextChanged += editControl_TextChanged;
                        ctrl.LostFocus += editControl_LostFocus;
                        ctrl.Validated += editControl_Validated;
                        IE2KListViewEditorControl l = ctrl as IE2KListViewEditorControl;
                        if (l != null)
                        {
                           l.E2KLVEValueControlChanged += lve_E2KLVEValueControlChanged;
                        }
                        PELMETRACheckBox chk = ctrl as PELMETRACheckBox;
                        if (chk != null)
                        {
                           chk.CheckStateChanged += chk_CheckStateChanged;
                        }

                        // Multi-line popup controls take the editor's context menu strip when one
                        // is set.
                        if (dsc.ColumnType == PELMETRAListViewEditorColumnType.MultiLineTextPopupControl)
                        {
                           PELMETRASingleLineTextPopupControl mtx = ctrl as PELMETRASingleLineTextPopupControl;
                           if (MultiLineDialogContextMenuStrip != null)
                           {
                              mtx.MTXEditorFormContextMenuStrip = MultiLineDialogContextMenuStrip;
                           }
                        }
                     }
                     else if (ctrl is IE2KEventNotifier)
                     {
                        (ctrl as IE2KEventNotifier).PELMETRAEventOccurred += PELMETRAListViewItemEditor_PELMETRAEventOccurred;
                     }

                     RaiseEditControlCreated(this, new PELMETRAListViewEditorEventArgs(null, lvch, dsc, ctrl));
                  }
                  else
                  {
                     //Standard-Columns
                     if (lvch.ReadOnly && UseLabelsForReadOnlyColumns)
                     {
                        PELMETRALabel lbl = new PELMETRALabel();
                        lbl.Name = lvch.Name;
                        lbl.Text = lvch.Name;
                        lbl.AutoEllipsis = true;
                        lbl.Dock = DockStyle.Left;
                        lbl.Width = lvch.Width + (_iColumnsProcessed++ == 0 ? -imgWidth : 0);
                        lbl.NormalColor = new PELMETRAColorPair(Color.Black, _itemReadOnlyBackColor);
                        lbl.TextAlign = ContentAlignment.MiddleLeft;
                        lbl.Borders = PELMETRABorderStyle.All;
                        lbl.Padding = new Padding(3, 0, 0, 0);
                        ctrl = lbl;

                        RaiseEditControlCreated(this, new PELMETRAListViewEditorEventArgs(null, lvch, lbl));
                     }
                     else
                     {
                        // After the post-increment, the first control is narrowed by the image
                        // width and every text box from the fourth created control on is one pixel
                        // wider. Example with four 100-pixel text box headers and no images:
                        // widths 100, 100, 100, 101.
                        ctrl = new PELMETRATextBox
                                  {
                                     Name = lvch.Name,
                                     Text = lvch.Name,
                                     Dock = DockStyle.Left,
                                     Width = lvch.Width + (_iColumnsProcessed++ == 0 ? -imgWidth : _iColumnsProcessed > 3 ? 1 : 0),
                                     ReadOnly = lvch.ReadOnly,
                                     BackColor = lvch.ReadOnly ? ItemReadOnlyBackColor : ItemEditBackColor,
                                     Padding = new Padding(3, 0, 0, 0),
                                  };
                        ctrl.KeyDown += editControl_KeyDown;
                        ctrl.KeyUp += editControl_KeyUp;
                        ctrl.Enter += editControl_Enter;
                        ctrl.Leave += editControl_Leave;
                        ctrl.GotFocus += editControl_GotFocus;
                        ctrl.TextChanged += editControl_TextChanged;
                        ctrl.LostFocus += editControl_LostFocus;
                        ctrl.Validated += editControl_Validated;

                        RaiseEditControlCreated(this, new PELMETRAListViewEditorEventArgs(null, lvch, (PELMETRATextBox)ctrl));
                     }
                  }

                  // With DockStyle.Left, WinForms docks children starting from the end of the
                  // Controls collection; inserting each new control at index 0 therefore puts
                  // earlier headers to the left of later ones.
                  panelEdit.Controls.Add(ctrl);
                  panelEdit.Controls.SetChildIndex(ctrl, 0);
               }
            }
         }
      }

      private void mtx_BeforeShowFormEditor(object sender, EventArgs e)
      {
         if (MultiLineDialogContextMenuStrip != null)
         {
            PELMETRASingleLineTextPopupControl mtx = sender as PELMETRASingleLineTextPopupControl;
            if (mtx != null)
            {
               mtx.MTXEditorFormContextMenuStrip = MultiLineDialogContextMenuStrip;
            }
         }
      }

      /// <summary>
      /// Recomputes the panel's position and each control's width from the current effective header
      /// widths without recreating controls, so the values shown stay in place. It expects a
      /// control in the panel for every visible header, as built by the last SetupPanel. A control
      /// whose right edge would pass the panel's width is cut back: with a panel 455 wide, a
      /// control at Left 400 and 80 wide is shortened to 55.
      /// </summary>
      private void ResizePanel()
      {
         int imgWidth = 0;
         if (listView.SmallImageList != null)
         {
            if (ListView.Columns.Count <= 1)
            { imgWidth = 20; }
            else { imgWidth = ListView.Columns[0].Width; }
         }

         panelEdit.Left = listView.Left + imgWidth + 2;
         panelEdit.Width = listView.Width - imgWidth - 4 - SystemInformation.VerticalScrollBarWidth;

         int _iColumnsProcessed = 0;
         foreach (PELMETRAListViewColumnHeader lvch in listView.PELMETRAColumnHeaders)
         {
            if (lvch.Visible)
            {
               Control ctrl = panelEdit.Controls[lvch.Name];
               // Unlike SetupPanel, the width comes from ColumnHeaderEffective rather than from
               // the header itself.
               ctrl.Width = lvch.ColumnHeaderEffective.Width + (_iColumnsProcessed++ == 0 ? -imgWidth : 0);
               if (ctrl.Right > panelEdit.Width)
               { ctrl.Width = panelEdit.Width - ctrl.Left; }
            }
         }
      }

      /// <summary>
      /// The edit-control handlers below share one pattern: they act only while _uiEvents is
      /// enabled and a LastEditedItem exists, find the column header by the control's name, raise
      /// their event with either the text box or the control plus its descriptor, and record the
      /// control's current text in the values table.
      /// </summary>
      private void editControl_Enter(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_Enter", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     // Re-applies the header's own read-only flag on entry, which replaces a
                     // read-only state forced for the item by a ReadListViewItemData handler.
                     emsz.ReadOnly = lvch.ReadOnly;
                     RaiseEditControlEnter(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        ilvec.LVEReadOnly = lvch.ReadOnly;
                        RaiseEditControlEnter(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }
               }
            }
         }
      }

      private void editControl_Leave(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_Leave", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     RaiseEditControlLeave(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        RaiseEditControlLeave(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }
               }
            }

            if (!panelEdit.ContainsFocus)
            {
               RaiseLeaveEditPanel(this, EventArgs.Empty);
            }
            // The write runs after the leave events, on every control leave, whether or not focus
            // stays inside the panel.
            if (_callWriteDataBehaviour.HasFlag(PELMETRAListViewEditorCallWriteData.EditControlLeave))
            {
               PELMETRAWriteListViewItemData(_lastEditedItem);
            }
         }
      }

      private void editControl_GotFocus(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_GotFocus", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  // Marks the focused column in the list view and stores its name, which the next
                  // PELMETRAShowEditPanel uses to focus the same column on another row.
                  SetEditedColumnBackColor(ctrl.Name, Color.Honeydew);

                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     RaiseEditControlGotFocus(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        RaiseEditControlGotFocus(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }
               }
            }
            // Raised on every focus change within the panel, not only on the first entry.
            if (panelEdit.ContainsFocus)
            {
               RaiseEnterEditPanel(this, EventArgs.Empty);
            }
         }
      }

      private void editControl_LostFocus(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_LostFocus", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     RaiseEditControlLostFocus(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        RaiseEditControlLostFocus(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }               }
               // Unlike the leave handler, this write sits inside the LastEditedItem check.
               if (_callWriteDataBehaviour.HasFlag(PELMETRAListViewEditorCallWriteData.EditControlLostFocus))
               {
                  PELMETRAWriteListViewItemData(_lastEditedItem);
               }
            }
         }
      }

      private void editControl_Validated(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_Validated", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     RaiseEditControlValidated(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        RaiseEditControlValidated(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }
               }
               if (_callWriteDataBehaviour.HasFlag(PELMETRAListViewEditorCallWriteData.EditControlValidated))
               {
                  PELMETRAWriteListViewItemData(_lastEditedItem);
               }
            }
         }
      }

      /// <summary>
      /// Only marks the panel as changed and raises the check-state event; the new state reaches
      /// the item at the next write.
      /// </summary>
      private void chk_CheckStateChanged(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-chk_CheckStateChanged", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if ((lvch != null) && (sender is IE2KListViewEditorControl))
               {
                  _panelEditDataChanged = true;
                  RaiseEditControlCheckStateChange(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
               }
            }
         }
      }

      /// <summary>
      /// Value changes of descriptor controls mark the panel as changed and refresh the recorded
      /// text.
      /// </summary>
      private void lve_E2KLVEValueControlChanged(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-lve_E2KLVEValueControlChanged", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                  if (ilvec != null)
                  {
                     _panelEditDataChanged = true;
                     RaiseEditControlControlValueChanged(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                     _htxValuesByName[lvch.Name] = ilvec.LVEText;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Notifications come from controls of non-trapping descriptor columns; they mark the panel
      /// as changed and are passed on without recording any text.
      /// </summary>
      private void PELMETRAListViewItemEditor_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_PELMETRAEventOccurred", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if ((lvch != null) && (sender is IE2KListViewEditorControl))
               {
                  _panelEditDataChanged = true;
                  RaiseEditControlPELMETRAEventOccurred(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
               }
            }
         }
      }

      /// <summary>
      /// Marks the panel as changed for text boxes and descriptor controls alike before raising the
      /// event.
      /// </summary>
      private void editControl_TextChanged(object sender, EventArgs e)
      {
         if (_uiEvents.Enabled)
         {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_TextChanged", (sender as Control).Name);

            if (_lastEditedItem != null)
            {
               Control ctrl = sender as Control;
               PELMETRAListViewColumnHeader lvch = listView.PELMETRAColumnHeaders[ctrl.Name];
               if (lvch != null)
               {
                  PELMETRATextBox emsz = sender as PELMETRATextBox;
                  if (emsz != null)
                  {
                     _panelEditDataChanged = true;
                     RaiseEditControlTextChanged(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, emsz));
                     _htxValuesByName[lvch.Name] = emsz.Text;
                  }
                  else
                  {
                     IE2KListViewEditorControl ilvec = sender as IE2KListViewEditorControl;
                     if (ilvec != null)
                     {
                        _panelEditDataChanged = true;
                        RaiseEditControlTextChanged(this, new PELMETRAListViewEditorEventArgs(_lastEditedItem, lvch, _htxColumns[lvch.Name, null], ctrl));
                        _htxValuesByName[lvch.Name] = ilvec.LVEText;
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Records the pressed key combination and clears the Ctrl+N marker on every key-down, before
      /// the enabled check, so only a Ctrl+N with no other key-down before its release adds a row.
      /// </summary>
      private void editControl_KeyDown(object sender, KeyEventArgs e)
      {
         _inKeyDown = e.KeyData;
         _wasStrgNDownInThisControl = false;

         if (_uiEvents.Enabled)
         {
            Control ctrl = sender as Control;
            // The control's child index lets the same column be focused after the row changes; it
            // stays valid as long as the panel is not rebuilt in between.
            int i = panelEdit.Controls.GetChildIndex(ctrl);

            if (e.KeyData == Keys.Up)
            {
               E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_KeyDown(UPARROW)", (sender as Control).Name);

               e.Handled = true;
               e.SuppressKeyPress = true;
               // Up on the first row is swallowed without effect; otherwise the current row is
               // written before the selection moves and the panel is refilled.
               if (_selectedItem.Index > 0)
               {
                  PELMETRAWriteListViewItemData(_selectedItem);
                  listView.PELMETRASelectSingleItem(_selectedItem.Index, PELMETRAListViewSelectionMove.PreviousIndex, false);
                  // The focus call restores the same column after PELMETRASelectSingleItem has
                  // repositioned the panel.
                  panelEdit.Controls[i].Focus();
               }
            }
            else if (e.KeyData == Keys.Down)
            {
               E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "{0}-editControl_KeyDown(DOWNARROW)", (sender as Control).Name);

               e.Handled = true;
               e.SuppressKeyPress = true;
               // Down on the last row, index Items.Count - 1, is swallowed the same way; with 5
               // items, Down moves on only from indexes 0 to 3.
               if (_selectedItem.Index < (listView.Items.Count - 1))
               {
                  PELMETRAWriteListViewItemData(_selectedItem);
                  listView.PELMETRASelectSingleItem(_selectedItem.Index, PELMETRAListViewSelectionMove.NextIndex, false);
                  panelEdit.Controls[i].Focus();
               }
            }
            else if (e.KeyData == (Keys.Control | Keys.N))
            {
               // Only marked here; the new row is requested on key-up.
               _wasStrgNDownInThisControl = true;
            }
            else if (e.KeyData == Keys.Escape)
            {
               PELMETRAHideEditPanel();
            }
         }
      }

      /// <summary>
      /// Clears the recorded key, then handles Left and Ctrl+N on release.
      /// </summary>
      private void editControl_KeyUp(object sender, KeyEventArgs e)
      {
         _inKeyDown = Keys.None;

         if (_uiEvents.Enabled)
         {
            // Left with the caret at position 0 of a text box or combo box sends Shift+Tab, moving
            // focus to the previous control; with the caret further right the key moves inside the
            // text as usual.
            if (e.KeyData == Keys.Left)
            {
               TextBox emsz = sender as TextBox;
               if ((emsz != null) && (emsz.SelectionStart == 0))
               {
                  e.SuppressKeyPress = true;
                  e.Handled = true;
                  SendKeys.Send("+{TAB}");
                  return;
               }

               var combo = sender as ComboBox;
               if ((combo != null) && (combo.SelectionStart == 0))
               {
                  e.SuppressKeyPress = true;
                  e.Handled = true;
                  SendKeys.Send("+{TAB}");
                  return;
               }
            }

            else
            {
               // Needs the matching key-down in a trapped edit control, so a Ctrl+N pressed
               // elsewhere and released here does nothing.
               if ((e.KeyData == (Keys.Control | Keys.N)) && _wasStrgNDownInThisControl)
               {
                  PELMETRAWriteListViewItemData(_selectedItem);
                  RaiseAddNewListViewItem(this, EventArgs.Empty);
               }
            }
         }
      }

      /// <summary>
      /// Only logs whether the panel is visible.
      /// </summary>
      private void listView_GotFocus(object sender, EventArgs e)
      {
         string s = panelEdit != null ? string.Format("PanelEdit.Visible: {0}", panelEdit.Visible) : "PanelEdit=NULL";

         E2KGUIManager.DebugLog.AddIfActive("PELMETRAListViewEditor", "ListView.GotFocus: {0}", s);
      }

      /// <summary>
      /// Keeps the controls aligned with the headers after a column resize.
      /// </summary>
      private void listView_PELMETRAColumnHeadersAfterUpdateByResize(object sender, EventArgs e)
      {
         if (_readOnly)
         { return; }

         if (listView != null)
         {
            ResizePanel();
         }
      }

      /// <summary>
      /// A change of the column headers triggers a full rebuild, which replaces every control and
      /// its text, so the selected item is read in again.
      /// </summary>
      private void listView_PELMETRAColumnHeadersInteractiveChanged(object sender, EventArgs e)
      {
         if (_readOnly)
         { return; }
         if (listView != null)
         {
            SetupPanel();
            if (_selectedItem != null)
            {
               PELMETRAReadListViewItemData(_selectedItem);
            }
         }
      }

      /// <summary>
      /// The panel is placed at the selected row's position when shown, so any scroll hides it
      /// rather than leaving it over another row.
      /// </summary>
      private void listView_PELMETRAListViewScrollOccurred(object sender, PELMETRAScrollEventArgs e)
      {
         if (_readOnly) { return; }

         PELMETRAHideEditPanel();
      }

      /// <summary>
      /// Clicks do nothing while no item is selected. A click with X below 16 hides the panel and
      /// raises OpenListViewItemData; any other click shows the panel with the clicked column
      /// focused.
      /// </summary>
      private void listView_PELMETRAListViewMouseClick(object sender, PELMETRAListViewClickEventArgs e)
      {
         if (_readOnly)
         { return; }

         if (_selectedItem != null)
         {
            if (e.MouseArgs.X < 16)
            {
               PELMETRAHideEditPanel();
               RaiseOpenListViewItemData(this, new PELMETRAListViewEditorItemEventArgs(_selectedItem));
            }
            else
            {
               PELMETRAShowEditPanel("<MOUSECLICK>");
            }
         }
      }

      /// <summary>
      /// Collects the controls in reverse collection order, which is left-to-right header order
      /// because SetupPanel inserts each at index 0, and returns the first editable text box,
      /// non-read-only IReadOnlyControllable or enabled combo box, else null.
      /// </summary>
      private Control XFindFirstNonReadOnlyControl()
      {
         List<Control> lst = new List<Control>();
         foreach (Control ctrl in panelEdit.Controls)
         {
            lst.Insert(0, ctrl);
         }

         foreach (Control ctrl in lst)
         {
            if (ctrl is TextBox && !((TextBox)ctrl).ReadOnly)
            { return ctrl; }

            if (ctrl is IReadOnlyControllable && !((IReadOnlyControllable)ctrl).ReadOnly)
            { return ctrl; }

            if (ctrl is ComboBox && ((ComboBox)ctrl).Enabled)
            { return ctrl; }
         }
         return null;
      }

      /// <summary>
      /// When no header is found for the name, including an empty name, the overload below falls
      /// back to the first editable control.
      /// </summary>
      private string XFocusEditControl(string yColumnName)
      {
         PELMETRAListViewColumnHeader col = listView.PELMETRAColumnHeaders[yColumnName];
         return XFocusEditControl(col);
      }

      /// <summary>
      /// Picks a target in three steps: the control of the given header, else the first editable
      /// control, else the next tab stop inside the panel when every column is read-only.
      /// </summary>
      private string XFocusEditControl(PELMETRAListViewColumnHeader yColumnHeader)
      {
         if (yColumnHeader != null)
         {
            return XFocusEditControl(panelEdit.Controls[yColumnHeader.Name]);
         }

         Control ctrlFirstNonReadOnly = XFindFirstNonReadOnlyControl();
         if (ctrlFirstNonReadOnly != null)
         {
            return XFocusEditControl(ctrlFirstNonReadOnly);
         }

         //Alle Columns ReadOnly
         panelEdit.SelectNextControl(panelEdit, true, true, true, true);
         // An empty result means no named column received focus.
         return "";
      }

      /// <summary>
      /// Returns the name of the focused control, or an empty string when nothing was focused: the
      /// editor is read-only, the control already holds focus, it has no header, or it is a
      /// non-text, non-combo control of a read-only column. Text boxes and combo boxes are focused
      /// even in read-only columns, with their text selected and their read-only state taken from
      /// the header.
      /// </summary>
      private string XFocusEditControl(Control yControl)
      {
         if (_readOnly)
         {
            return "";
         }

         if (yControl.ContainsFocus) { return ""; }

         PELMETRATextBox emsz = yControl as PELMETRATextBox;
         if (emsz != null)
         {
            PELMETRAListViewColumnHeader col = listView.PELMETRAColumnHeaders[emsz.Name];
            if (col != null)
            {
               emsz.ReadOnly = col.ReadOnly;
               emsz.SelectAll();
               emsz.Focus();
               return emsz.Name;
            }
         }
         else
         {
            PELMETRAComboBox cmb = yControl as PELMETRAComboBox;
            if (cmb != null)
            {
               PELMETRAListViewColumnHeader col = listView.PELMETRAColumnHeaders[cmb.Name];
               if (col != null)
               {
                  cmb.ReadOnly = col.ReadOnly;
                  cmb.SelectAll();
                  cmb.Focus();
                  return cmb.Name;
               }
            }
            else
            {
               PELMETRAListViewColumnHeader col = listView.PELMETRAColumnHeaders[yControl.Name];
               if (col != null)
               {
                  if (!col.ReadOnly)
                  {
                     // Controls implementing IE2KFocusAbleControl focus themselves through
                     // SetFocus instead of the plain Focus call.
                     if (yControl is IE2KFocusAbleControl)
                     {
                        (yControl as IE2KFocusAbleControl).SetFocus();
                     }
                     else
                     {
                        yControl.Focus();
                     }


                     return yControl.Name;
                  }
               }
            }
         }
         return "";
      }

      /// <summary>
      /// A selection change shows the panel without naming a column, so the last edited column, or
      /// the column under a held left mouse button, decides where focus goes.
      /// </summary>
      private void listView_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (_readOnly)
         { return; }
         PELMETRAShowEditPanel("");
      }

      /// <summary>
      /// Can be called from any thread and re-invokes itself on the UI thread. The panel is shown
      /// only for exactly one selected item and a panel that has controls; otherwise SelectedItem
      /// is cleared and the panel hidden. "&lt;MOUSECLICK&gt;" focuses the column under the mouse,
      /// a header name focuses that column, and an empty string falls back as in
      /// listView_SelectedIndexChanged.
      /// </summary>
      public void PELMETRAShowEditPanel(string yColumnHeaderName)
      {
         if (_readOnly)
         { return; }

         if (listView.InvokeRequired)
         {
            listView.Invoke(new StringTellerDelegate(PELMETRAShowEditPanel), new object[] { yColumnHeaderName });
            return;
         }

         // Chooses the column in priority order; when every test fails col stays null and the
         // first editable column gets focus.
         PELMETRAListViewColumnHeader col = null;
         if (yColumnHeaderName == "<MOUSECLICK>")
         {
            col = listView.PELMETRAGetColumHeaderAtMousePosition();
         }
         else if (yColumnHeaderName != "")
         {
            col = listView.PELMETRAColumnHeaders[yColumnHeaderName];
         }
         else if (_lastEditedColumnName != "")
         {
            col = listView.PELMETRAColumnHeaders[_lastEditedColumnName];
         }
         else if (Control.MouseButtons == MouseButtons.Left)
         {
            col = listView.PELMETRAGetColumHeaderAtMousePosition();
         }

         // Called before the selection test, so it runs even when the panel ends up hidden.
         OnPELMETRABeforeShowEditPanel();
         if (listView.SelectedItems.Count == 1)
         {
            if (panelEdit.Controls.Count > 0)
            {
               _selectedItem = listView.PELMETRAGetFirstSelectedListViewItem();
               listView.EnsureVisible(_selectedItem);

               // Widths are recomputed only when the panel reappears, not on each row change while
               // it stays visible.
               if (!panelEdit.Visible)
               { ResizePanel(); }

               // Item bounds are relative to the list view while the panel sits in its parent, so
               // the list view's Top is added: a list view at Top 40 and a row at 57 inside it put
               // the panel at 97.
               panelEdit.Top = listView.Top + _selectedItem.Bounds.Top;
               panelEdit.Visible = true;

               // The read follows showing, so it fills the panel for the item now placed under it.
               PELMETRAReadListViewItemData(_selectedItem);

               string colName = col != null ? col.Name : "";
               switch (_focusMode)
               {
                  case PELMETRAListViewEditorFocusMode.Direct:
                     XFocusEditControl(colName);
                     break;
                  case PELMETRAListViewEditorFocusMode.DelayTimer:
                     // The column name travels in the timer's command arguments and is read back
                     // in OnPELMETRAMultiPurposeTimerElapsed.
                     PELMETRAStartMultiPurposeTimer("FOCUS", _timerFocusDeylayMS, new PELMETRANameObjectPair("COLUMNNAME", colName));
                     break;
                  // UserDefined leaves focusing entirely to the host, for instance through
                  // OnPELMETRAAfterShowEditPanel.
                  case PELMETRAListViewEditorFocusMode.UserDefined:
                     break;
               }
               OnPELMETRAAfterShowEditPanel();
               return;
            }
         }

         // Also reached when a single item is selected but SetupPanel has created no controls.
         _selectedItem = null;
         PELMETRAHideEditPanel();
      }

      protected virtual void OnPELMETRABeforeShowEditPanel()
      {
      }

      protected virtual void OnPELMETRAAfterShowEditPanel()
      {
      }

      /// <summary>
      /// Thread-marshalled like PELMETRAShowEditPanel. Hiding resets every column's back colour in
      /// the list view, removing the focus highlight, but keeps the last edited column name, so the
      /// next show returns to that column.
      /// </summary>
      public void PELMETRAHideEditPanel()
      {
         if (_readOnly)
         { return; }

         if (listView.InvokeRequired)
         {
            listView.Invoke(new MethodInvoker(PELMETRAHideEditPanel));
            return;
         }

         if (panelEdit != null)
         {
            OnPELMETRABeforeHideEditPanel();
            panelEdit.Visible = false;

            ListView.PELMETRAResetAllColumnsBackColor();
            OnPELMETRAAfterHideEditPanel();
         }
      }

      protected virtual void OnPELMETRABeforeHideEditPanel()
      {
      }

      protected virtual void OnPELMETRAAfterHideEditPanel()
      {
      }

      /// <summary>
      /// Restores the previously highlighted column to the list view's back colour before
      /// highlighting the new one; focusing Qty and then Price leaves Price highlighted, Qty reset
      /// and Price recorded.
      /// </summary>
      internal void SetEditedColumnBackColor(string yColumnName, Color yColor)
      {
         if (_lastEditedColumnName != "")
         {
            listView.PELMETRASetColumnBackColor(_lastEditedColumnName, listView.BackColor);
         }
         listView.PELMETRASetColumnBackColor(yColumnName, yColor);
         _lastEditedColumnName = yColumnName;
      }
      #endregion Methods 

      #region Fields

      /// <summary>
      /// The bound list view; null until ApplyToListView runs, and most methods expect it to be
      /// set.
      /// </summary>
      private PELMETRAListView listView;
      private PELMETRAListControl listControl;
      private PELMETRAListViewItem _selectedItem;
      private PELMETRAListViewItem _lastEditedItem;
      private bool _useLabelsForReadOnlyColumns;
      private bool _readOnly;
      private PELMETRAListViewEditorFocusMode _focusMode;
      private Timer timerMultiPurpose;
      private PELMETRAContextMenuStrip _mtxDialogContextMenuStrip;
      /// <summary>
      /// Set by the text, value, check-state and notification handlers and cleared by a completed
      /// read and by a non-cancelled write.
      /// </summary>
      private bool _panelEditDataChanged;
      /// <summary>
      /// Holds the key combination between an edit control's key-down and key-up.
      /// </summary>
      private Keys _inKeyDown;
      /// <summary>
      /// Shared by all edit controls; set on a Ctrl+N key-down and cleared by every key-down.
      /// </summary>
      private bool _wasStrgNDownInThisControl;
      private IContainer components;
      private PELMETRAPanel panelEdit;
      private PELMETRAToolTip toolTip;

      /// <summary>
      /// Each field is only an identity key into the Events list; a fresh object per field keeps
      /// the events apart.
      /// </summary>
      private object _eventKeyAddNewListViewItem = new object();
      private object _eventKeyAfterWriteListViewItemData = new object();
      private object _eventKeyWriteListViewItemData = new object();
      private object _eventKeyReadListViewItemData = new object();
      private object _eventKeyEditControlCreated = new object();
      private object _eventKeyEditControlValidated = new object();
      private object _eventKeyEditControlTextChanged = new object();
      private object _eventKeyEditControlLostFocus = new object();
      private object _eventKeyEditControlGotFocus = new object();
      private object _eventKeyEditControlLeave = new object();
      private object _eventKeyEditControlEnter = new object();
      private object _eventKeyOpenListViewItemData = new object();
      private object _eventKeyPELMETRACustomizeColumns = new object();
      private object _eventKeyLeaveEditPanel = new object();
      private object _eventKeyEnterEditPanel = new object();
      private object _eventKeyEditControlCheckStateChange = new object();
      private object _eventKeyEditControlControlValueChanged = new object();
      private object _eventKeyEditControlPELMETRAEventOccurred = new object();
      /// <summary>
      /// Its Enabled state gates the edit-control handlers; SetupPanel, the read and the write run
      /// inside its PushPopSection scopes.
      /// </summary>
      private StatusStack _uiEvents = new StatusStack();
      /// <summary>
      /// Last known text per column name, refreshed by reads, writes and the edit-control handlers.
      /// </summary>
      private HashtableEx<string, string> _htxValuesByName = new HashtableEx<string, string>();

      /// <summary>
      /// Descriptors keyed by header name; whether a visible header has an entry decides between
      /// its descriptor control and the standard text box or label.
      /// </summary>
      private HashtableEx<string, PELMETRAListViewEditorColumnDescriptor> _htxColumns = new HashtableEx<string, PELMETRAListViewEditorColumnDescriptor>();

      private Color _itemDirtyBackColor = Color.LightSteelBlue;
      private Color _itemEditBackColor = Color.AliceBlue;
      private Color _itemReadOnlyBackColor = Color.WhiteSmoke;
      private int _timerFocusDeylayMS = 100;
      private PELMETRAListViewEditorCallWriteData _callWriteDataBehaviour = PELMETRAListViewEditorCallWriteData.EditControlLostFocus;

      #endregion Fields 

      /// <summary>
      /// Empty means no column has been highlighted yet; SetEditedColumnBackColor keeps it up to
      /// date.
      /// </summary>
      private string _lastEditedColumnName = "";


      #region Constructors (2) 

      public PELMETRAListViewItemEditor()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Adding the component to the container lets the container dispose it along with its other
      /// components.
      /// </summary>
      public PELMETRAListViewItemEditor(IContainer container)
      {
         container.Add(this);
         InitializeComponent();
      }

      #endregion Constructors 

      /// <summary>
      /// Creates the timer on first use, owned by the components container so Dispose releases it.
      /// Each call stops it, replaces the pending command in Tag and restarts it with the new
      /// interval, so only the latest command fires.
      /// </summary>
      public void PELMETRAStartMultiPurposeTimer(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs)
      {
         if (timerMultiPurpose == null)
         {
            if (components == null)
            {
               components = new System.ComponentModel.Container();
            }
            timerMultiPurpose = new Timer(components);
            timerMultiPurpose.Tick += new EventHandler(timerMultiPurpose_Tick);
         }
         timerMultiPurpose.Stop();
         timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervall, yNOPs);
         timerMultiPurpose.Interval = yIntervall;
         timerMultiPurpose.Start();
      }

      private void timerMultiPurpose_Tick(object sender, EventArgs e)
      {
         OnMultiPurposeTick();
      }

      private delegate void StartMultiPurposeTimerDelegate(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

      /// <summary>
      /// Stopping first makes each command fire once; its arguments are read back from the Tag set
      /// when the timer was started.
      /// </summary>
      private void OnMultiPurposeTick()
      {
         timerMultiPurpose.Stop();
         PELMETRATimerWithCommandEventArgs yArgs = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
         OnPELMETRAMultiPurposeTimerElapsed(yArgs);
      }

      /// <summary>
      /// This implementation handles only the FOCUS command, focusing the named column or, with no
      /// name, the first editable one; derived classes can override it to act on other commands.
      /// </summary>
      protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
      {
         if (e.Command == "FOCUS")
         {
            string yColumnName = e.NOPValueAs("COLUMNNAME", "");
            XFocusEditControl(yColumnName);
         }
      }

      public void PELMETRAStopMultiPurposeTimer()
      {
         if (timerMultiPurpose != null)
         {
            timerMultiPurpose.Stop();
         }
      }

      /// <summary>
      /// The components container owns the tool tip and, once created, the multi-purpose timer.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the initially hidden panel and the tool tip; SetupPanel and ResizePanel later set
      /// the panel's Left and Width and PELMETRAShowEditPanel its Top, while the 21-pixel height
      /// set here is not changed elsewhere in this class.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.panelEdit = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
         toolTip = new PELMETRAToolTip(components);

         // 
         // panelEdit
         // 
         this.panelEdit.BackColor = System.Drawing.Color.White;
         this.panelEdit.Location = new System.Drawing.Point(0, 0);
         this.panelEdit.Name = "panelEdit";
         this.panelEdit.Size = new System.Drawing.Size(200, 21);
         this.panelEdit.TabIndex = 0;
         this.panelEdit.Visible = false;

      }
   }
}
