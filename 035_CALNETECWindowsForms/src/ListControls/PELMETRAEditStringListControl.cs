/*
 * Shows an editable list of strings in a one-column grid with a small icon column in front, and
 * lets the user add, delete, reorder and edit entries inline. Strings are loaded with
 * PELMETRASetStringList or PELMETRASetStringListCS and read back with PELMETRAGetStringList or
 * PELMETRAGetStringListCS. Each item keeps an empty first column for the icon and keeps the string
 * in its second subitem. Adding runs through AddNew, which raises PELMETRAAddNewItem so a handler
 * can supply the text or cancel. Deleting runs through the overridden delete hook. Both paths
 * respect MinimumItems and MaximumItems and then refresh the enabled state of the context-menu
 * entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.ListControls
	{
	/// <summary>
	/// Für Strings.
	/// 
	/// + CALNETEC-OA-02
	/// </summary>
	public class PELMETRAEditStringListControl : PELMETRAListControl
		{
		/// <summary>
		/// Column keys used both when the columns are created in the constructor and when
		/// AllowItemEdit looks the text column up again.
		/// </summary>
		public const string CH_ICON = "ICON";
		public const string CH_TEXT = "TEXT";

		///-------------------------------------------------------
		/// Events
		///-------------------------------------------------------
		private object _eventKeyPELMETRAAddNewItem = new object();
		/// <summary>
		/// The handler is stored in the inherited Events list under a private key object. A handler
		/// receives a PELMETRAEditStringListControlAddNewEventArgs and may set Text for the new
		/// entry or set Cancel to stop the insert.
		/// </summary>
		public event PELMETRAEditStringListControlAddNewEventHandler PELMETRAAddNewItem
			{
			add { Events.AddHandler(_eventKeyPELMETRAAddNewItem, value); }
			remove {  Events.RemoveHandler(_eventKeyPELMETRAAddNewItem, value); }
			}

		protected bool IsHookedPELMETRAAddNewItem()
			{
			return Events[_eventKeyPELMETRAAddNewItem] != null;
			}

		protected virtual void OnPELMETRAAddNewItem(object ySender, PELMETRAEditStringListControlAddNewEventArgs yArgs)
			{
			// Without a subscriber the lookup yields null, and AddNew then goes on with the
			// default arguments, which add an empty string.
			PELMETRAEditStringListControlAddNewEventHandler lHandler = (PELMETRAEditStringListControlAddNewEventHandler)(Events[_eventKeyPELMETRAAddNewItem] as PELMETRAEditStringListControlAddNewEventHandler);
			if (lHandler != null) lHandler(ySender, yArgs);
			}

		private object _eventKeyPELMETRACustomizeColumns = new object();
		/// <summary>
		/// Raised from itemEditor_PELMETRACustomizeColumns whenever the item editor asks for its
		/// column setup.
		/// </summary>
		[Category("PELMETRAListViewItemEditor"), Description("Wird vom StupPanel aufgerufen")]
		public event PELMETRAListViewItemEditorEventHandler PELMETRACustomizeColumns
			{
			add { Events.AddHandler(_eventKeyPELMETRACustomizeColumns, value); }
			remove {  Events.RemoveHandler(_eventKeyPELMETRACustomizeColumns, value); }
			}

		protected bool IsHookedPELMETRACustomizeColumns()
			{
			return Events[_eventKeyPELMETRACustomizeColumns] != null;
			}

		private void RaisePELMETRACustomizeColumns(object ySender, PELMETRAListViewItemEditorEventArgs yArgs)
			{
			PELMETRAListViewItemEditorEventHandler lHandler = (PELMETRAListViewItemEditorEventHandler)(Events[_eventKeyPELMETRACustomizeColumns] as PELMETRAListViewItemEditorEventHandler);
			if (lHandler != null) lHandler(ySender, yArgs);
			}

		///-------------------------------------------------------

		// Design-Properties
		//-------------------
		private int _minimumItems = 0;
		/// <summary>
		/// Minimum count for deleting. At 0 there is no limit; otherwise a delete runs only while
		/// ItemCount is above it. Example: with MinimumItems = 1 and one item left, the delete is
		/// skipped and the delete menu entry is disabled.
		/// </summary>
		[Browsable(true), DefaultValue(0), Category("PELMETRAListControl"), Description("Prüfung greift nur bei Wert>0")]
		public int MinimumItems
			{
			get { return _minimumItems; }
			set
				{
				_minimumItems = value;
				}
			}

		private int _maximumItems = 0;
		/// <summary>
		/// Maximum count for adding. At 0 there is no limit; otherwise AddNew inserts only while
		/// ItemCount is below it. Example: with MaximumItems = 3 and three items, nothing is added
		/// and the add menu entry is disabled.
		/// </summary>
		[Browsable(true), DefaultValue(0), Category("PELMETRAListControl"), Description("Prüfung greift nur bei Wert>0")]
		public int MaximumItems
			{
			get { return _maximumItems; }
			set
				{
				_maximumItems = value;
				}
			}

		private bool _allowItemEdit = true;
		[Browsable(true), DefaultValue(true), Category("PELMETRAListControl")]
		public bool AllowItemEdit
			{
			get { return _allowItemEdit; }
			set
				{
				_allowItemEdit = value;

				// The constructor has already created the TEXT column with the start value. This
				// setter keeps the column's ReadOnly flag in step when the property changes later,
				// for example when the designer assigns it.
				if (ListView != null)
					{
					PELMETRAListViewColumnHeader lColTextNew = ListView.PELMETRAColumnHeaders[CH_TEXT];
					if (lColTextNew != null)
						{
						lColTextNew.ReadOnly = !value;
						}
					}
				}
			}


		// Ctor
		//------
		public PELMETRAEditStringListControl()
			{
			InitializeComponent();

			// The whole setup below, including the column creation and the item-editor hooks, runs
			// only when CALNETECRunMode.Active is true.
			if (CALNETECRunMode.Active)
				{
				//---------
				// Design
				//---------
				this.MultiSelect = false;
				this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
				this.PELMETRAConfig.MovingBehaviour = PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle;
				this.PELMETRAConfig.CustomizePossible = false;
				this.PELMETRAConfig.Details.Possible = false;
				this.PELMETRAConfig.SimpleToolstripVisible = true;
				this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;
				this.PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TABLE.InsertRow;
				this.PELMETRASimpleListContextMenu.biEditOrOpen.Possible = false;
				this.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
				this.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
				// The first column stays empty and read-only and only carries the item icon. Entry
				// text lives in the second column, which is why PELMETRAGetStringList reads
				// SubItems[1].
				this.PELMETRAAddColumnHeader(CH_ICON, "", 20, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "")
					.ReadOnly = true;
				this.PELMETRAAddColumnHeader(CH_TEXT, "Text", 30, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.TextCI, "", "")
					.ReadOnly = !_allowItemEdit;
				// Column headers are added to the control first and only pushed to the list view
				// here, so this call must follow both PELMETRAAddColumnHeader calls.
				ListView.PELMETRAApplyColumnHeadersToListView();
				ListView.GridLines = true;
				ListView.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;

				//--------------
				// Item Editor
				//--------------
				this.itemEditor.PELMETRACustomizeColumns += new PELMETRAListViewItemEditorEventHandler(itemEditor_PELMETRACustomizeColumns);
				this.itemEditor.EditControlTextChanged += new PELMETRAListViewEditorEventHandler(itemEditor_EditControlTextChanged);
				this.itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);
				}
			}


		// public
		//--------
		public void PELMETRASetStringList(params string[] yListe)
			{
			List<PELMETRAListViewItem> lAdds = new List<PELMETRAListViewItem>();
			// Each string becomes an item with an empty icon text and the string as second column,
			// using the same draft image that AddNew uses.
			foreach (string lInhalt in yListe)
				{
				PELMETRAListViewItem lNewItem = new PELMETRAListViewItem("", lInhalt);
				lNewItem.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(PELMETRAImageNames.DOCUMENT.Draft);
				lAdds.Add(lNewItem);
				}

			PELMETRABulkAddItems(lAdds);
			}

		/// <summary>
		/// Comma-separated
		/// </summary>
		/// <param name="yCommaSeparatedList"></param>
		public void PELMETRASetStringListCS(string yCommaSeparatedList)
			{
			PELMETRASetStringList(CommaSeparated.ParseList(yCommaSeparatedList));
			}

		/// <summary>
		/// Reads column 1 of each item in current list order, so reordering through move up and
		/// down is reflected. The result is an array, so later edits to the list do not change it.
		/// </summary>
		public IEnumerable<string> PELMETRAGetStringList()
			{
			List<string> lInhalt = new List<string>();
			foreach (PELMETRAListViewItem lItem in ListView.PELMETRAItemsEnumerable)
				{
				lInhalt.Add(lItem.SubItems[1].Text);
				}
			return lInhalt.ToArray();
			}

		public string PELMETRAGetStringListCS()
			{
			// Joins the strings with CommaSeparated.GetList, the counterpart of the ParseList call
			// used by PELMETRASetStringListCS.
			return CommaSeparated.GetList(PELMETRAGetStringList());
			}


		// eventhandler
		//--------------
		private void itemEditor_PELMETRACustomizeColumns(object sender, PELMETRAListViewItemEditorEventArgs e)
			{
			// Raises the control's own event first, then forwards the same arguments to the
			// hosting popup form when the control sits inside a
			// PELMETRAEditStringListDropDownPopupForm.
			OnPELMETRACustomizeColumns(e);

			// Falls die Liste in einem Popup-Dropdown steckt, muss eine Ebene zurückgerufen werden
			if ((this.ParentForm != null) && (this.ParentForm is CALNETEC.Windows.Forms.DropDowns.PELMETRAEditStringListDropDownPopupForm))
				{
				(this.ParentForm as CALNETEC.Windows.Forms.DropDowns.PELMETRAEditStringListDropDownPopupForm).OnPELMETRACustomizeColumns(e);
				}
			}

		protected virtual void OnPELMETRACustomizeColumns(PELMETRAListViewItemEditorEventArgs e)
			{
			RaisePELMETRACustomizeColumns(this, e);
			}


		/// <summary>
		/// The item editor is attached to the list view only once the window handle exists.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
			{
			base.OnHandleCreated(e);
			itemEditor.ApplyToListView(this.ListView, true);
			}

		private void itemEditor_AddNewListViewItem(object sender, EventArgs e)
			{
			AddNew();
			}

		private void AddNew()
			{
			// Menu clicks and item-editor events may arrive off the UI thread, so the method
			// re-enters itself through Invoke and returns. All list changes below then run on the
			// control's thread.
			if (this.InvokeRequired)
				{
				this.Invoke((MethodInvoker)(AddNew));
				return;
				}

			if ((_maximumItems == 0) || (this.ItemCount < _maximumItems))
				{
				// The arguments start with empty Text and Cancel = false, so without a handler an
				// empty entry is inserted.
				PELMETRAEditStringListControlAddNewEventArgs lAddNewEvenntArgs = new PELMETRAEditStringListControlAddNewEventArgs();
				OnPELMETRAAddNewItem(this, lAddNewEvenntArgs);
				if (!lAddNewEvenntArgs.Cancel)
					{
					PELMETRAListViewItem lInsert = new PELMETRAListViewItem("", lAddNewEvenntArgs.Text);
					lInsert.ImageIndex = ImageListStatifier.GetEnsuredImageIndex(PELMETRAImageNames.DOCUMENT.Draft);
					base.PELMETRAAddListViewItem(lInsert);
					// The new item is selected and a value change is reported, so listeners see
					// the count change.
					base.ListView.PELMETRASelectSingleItem(lInsert, false);
					base.PELMETRANotifyEventControlValueChanged();
					}
				}

			// Runs even when the limit blocked the insert or the handler cancelled it, so the add
			// and delete entries always match the current count.
			XAbleMenuItems();
			}

		private void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
			{
			PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange));
			}

		protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
			{
			base.OnPELMETRAListViewDeleteSelectedItems(e);

			// The base handler runs first. Only the first selected item is removed, which fits
			// MultiSelect = false set in the constructor.
			if ((_minimumItems == 0) || (this.ItemCount > _minimumItems))
				{
				PELMETRAListViewItemBase lToDelete = e.PELMETRAFirstSelectedItem;
				// The index is saved before removal so that the selection can move to a
				// neighbouring item by PreviousIndex.
				int lNewIdx = lToDelete.Index;
				this.ListView.PELMETRARemoveItem(lToDelete);
				this.ListView.PELMETRASelectSingleItem(lNewIdx, PELMETRAListViewSelectionMove.PreviousIndex, false);
				PELMETRANotifyEventControlValueChanged();
				}
			XAbleMenuItems();
			}

		/// <summary>
		/// Enables add and delete with the same limit tests used in AddNew and in the delete
		/// override, so a disabled entry matches an operation that would do nothing.
		/// </summary>
		private void XAbleMenuItems()
			{
			if (this.PELMETRASimpleListContextMenu != null)
				{
				this.PELMETRASimpleListContextMenu.biAddNew.Enabled = ((this._maximumItems == 0) || (this.ItemCount < this._maximumItems));
				this.PELMETRASimpleListContextMenu.biDelete.Enabled = ((this._minimumItems == 0) || (this.ItemCount > this._minimumItems));
				}
			}

		public override void OnPELMETRAHandleMenuOperation(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs e)
			{
			base.OnPELMETRAHandleMenuOperation(e);
			// Before the menu opens, its entries are refreshed against the current item count.
			if (e.OperationTyp == CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup)
				{
				XAbleMenuItems();
				}
			else if (e.OperationTyp == CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
				{
				// The parent form is validated before the clicked operation is handled, so a value
				// still being typed is processed first.
				this.ParentForm.Validate();

				// Only the add entry is handled here; the other entries are left to the base
				// implementation called above.
				if (e.ClickedMenuItem.Name == "ADDNEW")
					{
					AddNew();
					}
				}
			}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			if (disposing)
				{
				if(components != null)
					{
					components.Dispose();
					}
				}
			base.Dispose( disposing );
			}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor itemEditor;

		private void InitializeComponent()
			{
			this.components = new System.ComponentModel.Container();
			this.itemEditor = new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor(this.components);
			this.panelContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelListe
			// 
			this.panelListe.Size = new System.Drawing.Size(616, 251);
			// 
			// panelDetails
			// 
			this.panelDetails.Size = new System.Drawing.Size(616, 165);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new System.Drawing.Size(616, 0);
			// 
			// panelContents
			// 
			this.panelContents.Size = new System.Drawing.Size(616, 419);
			// 
			// PELMETRAEditStringListControl
			// 
			this.Name = "PELMETRAEditStringListControl";
			this.panelContents.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

			}
		#endregion
		}

	[Serializable]
	public class PELMETRAEditStringListControlAddNewEventArgs : System.EventArgs
		{
		/// <summary>
		/// Defaults: no cancel and empty text, which AddNew turns into an empty new entry.
		/// </summary>
		private bool _cancel = false;
		private string _text = "";

		public PELMETRAEditStringListControlAddNewEventArgs()
			{
			}

		public string Text
			{
			get { return _text; }
			set { _text = value; }
			}

		public bool Cancel
			{
			get { return _cancel; }
			set { _cancel = value; }
			}
		}
	}
