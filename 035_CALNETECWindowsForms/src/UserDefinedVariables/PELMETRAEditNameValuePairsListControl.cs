/*
 * Shows name/value pairs as a two-column list whose cells are edited in place. Only when
 * CALNETECRunMode.Active is set does the constructor configure the simple context menu, add the
 * NAME and VALUE columns and register an editor for each column. PELMETRASetNameValuePairs fills
 * the list, and PELMETRAGetNameValuePairs reads it back as sub-item 0 for the name and sub-item 1
 * for the value. New rows are added through AddNew, either from the item editor's
 * AddNewListViewItem event or from the ADDNEW menu item. The item editor is attached to the
 * ListView only after the control's handle exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ListControls
	{
	/// <summary>
	/// Bearbeitbare Liste von Name-Wert-Paaren: Name und Wert werden im Item-Editor geändert,
	/// Einträge werden über das einfache Kontextmenü hinzugefügt, gelöscht und verschoben.
	/// </summary>
	public class PELMETRAEditNameValuePairsListControl : PELMETRAListControl
		{
		/// <summary>
		/// Every column lookup uses these keys, in the constructor, ApplyValueEditor and both
		/// header-text setters, so they must equal the keys passed to PELMETRAAddColumnHeader.
		/// </summary>
		public const string CH_NAME = "NAME";
		public const string CH_VALUE = "VALUE";

		// Design-Properties
		//-------------------
		private string _columnHeaderName = "Name";
		[Browsable(true), DefaultValue("Name"), Category("PELMETRAEditNameValuePairsListControl"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Column-Header-Text der ersten Spalte")]
		public string ColumnHeaderName
			{
			get { return _columnHeaderName; }
			set
				{
				_columnHeaderName = value;
				// If the columns are not there, only the field is stored; the constructor reads
				// the field as the header text when it creates the column.
				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
					{
					PELMETRAListViewColumnHeader lColName = ListView.PELMETRAColumnHeaders[CH_NAME];
					if (lColName != null)
						{
						lColName.Text = value;
						}
					}
				}
			}

		private string _columnHeaderValue = "Wert";
		[Browsable(true), DefaultValue("Wert"), Category("PELMETRAEditNameValuePairsListControl"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Column-Header-Text der zweiten Spalte")]
		public string ColumnHeaderValue
			{
			get { return _columnHeaderValue; }
			set
				{
				_columnHeaderValue = value;
				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
					{
					PELMETRAListViewColumnHeader lColValue = ListView.PELMETRAColumnHeaders[CH_VALUE];
					if (lColValue != null)
						{
						lColValue.Text = value;
						}
					}
				}
			}

		private bool _multiLineTextBox = false;
		/// <summary>
		/// Der Wert wird mit einem mehrzeiligen Text-Editor bearbeitet statt mit einer Textbox.
		/// </summary>
		[Browsable(true), DefaultValue(false), Category("PELMETRAEditNameValuePairsListControl")]
		public bool MultiLineTextBox
			{
			get { return _multiLineTextBox; }
			set
				{
				_multiLineTextBox = value;
				// Changing the flag swaps the VALUE column's editor at once; ApplyValueEditor
				// returns early until itemEditor exists and run mode is active.
				ApplyValueEditor();
				}
			}

		private bool _useAutoWriteItemValues = false;
		/// <summary>
		/// Die Eingaben werden beim Verlassen des Edit-Controls in die Items zurückgeschrieben.
		/// </summary>
		[Browsable(true), DefaultValue(false), Category("PELMETRAEditNameValuePairsListControl")]
		public bool UseAutoWriteItemValues
			{
			get { return _useAutoWriteItemValues; }
			set
				{
				_useAutoWriteItemValues = value;
				// When on, the editor writes input back into the item both on lost focus and on
				// validation; when off, no automatic write-back is set.
				itemEditor.CallWriteDataBehaviour = value
					? (PELMETRAListViewEditorCallWriteData.EditControlLostFocus | PELMETRAListViewEditorCallWriteData.EditControlValidated)
					: PELMETRAListViewEditorCallWriteData.None;
				}
			}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAContextMenuStrip MultiLineDialogContextMenuStrip
			{
			// Passed straight through to the item editor; the control keeps no copy.
			get { return itemEditor.MultiLineDialogContextMenuStrip; }
			set { itemEditor.MultiLineDialogContextMenuStrip = value; }
			}

		// Ctor
		//------
		public PELMETRAEditNameValuePairsListControl()
			{
			InitializeComponent();

			// Outside run mode the control gets no columns, no editor descriptors and no event
			// hookups.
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
				// NAME starts at a fixed width of 150; VALUE uses the ListView auto-size type
				// instead.
				this.PELMETRAAddColumnHeader(CH_NAME, _columnHeaderName, 150, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
				this.PELMETRAAddColumnHeader(CH_VALUE, _columnHeaderValue, 30, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
				// Columns go to the ListView before the item editor is given descriptors for them.
				ListView.PELMETRAApplyColumnHeadersToListView();
				ListView.GridLines = true;

				//--------------
				// Item Editor
				//--------------
				this.itemEditor.PELMETRAAddTexBoxColumn(CH_NAME);
				// The VALUE editor is chosen through the same method the MultiLineTextBox setter
				// uses, so both follow _multiLineTextBox.
				ApplyValueEditor();
				this.itemEditor.EditControlTextChanged += new PELMETRAListViewEditorEventHandler(itemEditor_EditControlTextChanged);
				this.itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);
				}
			}

		private void ApplyValueEditor()
			{
			if (itemEditor == null || !CALNETECRunMode.Active)
				return;
			// Any VALUE descriptor is removed before one is added, so the editor chosen last is
			// the one registered.
			itemEditor.PELMETRARemoveColumnDescriptor(CH_VALUE);
			if (_multiLineTextBox)
				itemEditor.PELMETRAAddMultiLineTextPopupControl(CH_VALUE);
			else
				itemEditor.PELMETRAAddTexBoxColumn(CH_VALUE);
			}

		// public
		//--------
		/// <summary>
		/// Ersetzt den Inhalt der Liste durch die übergebenen Paare.
		/// </summary>
		public void PELMETRASetNameValuePairs(IEnumerable<IE2KNameValuePair> yNameValuePairs)
			{
			// The old rows are always cleared, so an empty sequence leaves an empty list; the new
			// items are collected first and added in one bulk call.
			PELMETRAClearList();
			List<PELMETRAListViewItem> lAdds = new List<PELMETRAListViewItem>();
			foreach (IE2KNameValuePair lNVP in yNameValuePairs)
				{
				lAdds.Add(new PELMETRAListViewItem(lNVP.Name, lNVP.Value));
				}
			PELMETRABulkAddItems(lAdds);
			}

		/// <summary>
		/// Die Paare in der angezeigten Reihenfolge, als neue Objekte.
		/// </summary>
		public IE2KNameValuePair[] PELMETRAGetNameValuePairs()
			{
			List<IE2KNameValuePair> lInhalt = new List<IE2KNameValuePair>();
			foreach (PELMETRAListViewItem lItem in ListView.PELMETRAItemsEnumerable)
				{
				// Each item needs at least two sub-items; items built by this control with a name
				// and a value have them.
				lInhalt.Add(new PELMETRANameValuePair(lItem.SubItems[0].Text, lItem.SubItems[1].Text));
				}
			return lInhalt.ToArray();
			}

		// eventhandler
		//--------------
		protected override void OnHandleCreated(EventArgs e)
			{
			base.OnHandleCreated(e);
			// Attaching needs the ListView to have a handle, so it runs after the base call.
			itemEditor.ApplyToListView(this.ListView, true);
			}

		private void itemEditor_AddNewListViewItem(object sender, EventArgs e)
			{
			AddNew();
			}

		private void AddNew()
			{
			// A call from another thread is re-run on the UI thread through Invoke.
			if (this.InvokeRequired)
				{
				this.Invoke((MethodInvoker)(AddNew));
				return;
				}

			// The new row is empty and gets selected, and then the value-changed notification is
			// raised.
			PELMETRAListViewItem lInsert = new PELMETRAListViewItem("", "");
			base.PELMETRAAddListViewItem(lInsert);
			base.ListView.PELMETRASelectSingleItem(lInsert, false);
			base.PELMETRANotifyEventControlValueChanged();
			}

		private void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
			{
			PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange));
			}

		protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
			{
			base.OnPELMETRAListViewDeleteSelectedItems(e);

			// Only the first selected item is removed, and MultiSelect is off. Its index is read
			// before removal; for example, deleting row 2 passes 2 with PreviousIndex.
			PELMETRAListViewItemBase lToDelete = e.PELMETRAFirstSelectedItem;
			int lNewIdx = lToDelete.Index;
			this.ListView.PELMETRARemoveItem(lToDelete);
			this.ListView.PELMETRASelectSingleItem(lNewIdx, PELMETRAListViewSelectionMove.PreviousIndex, false);
			PELMETRANotifyEventControlValueChanged();
			}

		public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
			{
			base.OnPELMETRAHandleMenuOperation(e);
			if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
				{
				// Eine offene Eingabe wird vor dem Hinzufügen übernommen.
				this.ParentForm.Validate();

				// Other menu items get no handling here beyond the base call and the form
				// validation.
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
				// Disposing components also disposes itemEditor, which was created with this
				// container.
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
			// PELMETRAEditNameValuePairsListControl
			// 
			this.Name = "PELMETRAEditNameValuePairsListControl";
			this.panelContents.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

			}
		#endregion
		}
	}
