using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.Documents;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.XML.Excel;

namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Darstellung/Bearbeitung einer Liste von PELMETRADateValuePair (Datum + Wert)
    /// </summary>        
    public class PELMETRAEditDateValuePairsListControl : PELMETRAListControl
    {
        private IContainer components;
        private PELMETRAListViewItemEditor itemEditor;

        #region DateValueDataType Event
        /// <summary>
        /// This key object identifies the event in the Events handler list.
        /// </summary>
        private object _eventKeyPELMETRACreateNewDataHolder = new Object();
        [Category("PELMETRADateValuePairsListControl")]
        public event PELMETRADateValuePairListDelegate PELMETRACreateNewDataHolder
        {
            add { this.Events.AddHandler(_eventKeyPELMETRACreateNewDataHolder, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRACreateNewDataHolder, value); }
        }
        /// <summary>
        /// This reports whether any handler is subscribed to PELMETRACreateNewDataHolder.
        /// </summary>
        protected bool IsHookedPELMETRACreateNewDataHolder()
        {return (this.Events[_eventKeyPELMETRACreateNewDataHolder] != null);}
        private void RaisePELMETRACreateNewDataHolder(object ySender,PELMETRADateValuePairListEventArgs yArgs)
        {
            PELMETRADateValuePairListDelegate tHandler = this.Events[_eventKeyPELMETRACreateNewDataHolder] as PELMETRADateValuePairListDelegate;
            if (tHandler != null) { tHandler(ySender, yArgs); }
        }
        #endregion        
                

        private bool _autoCloseEditPanelOnLeave;
        [
            Category("PELMETRADateValuePairsListControl"), Browsable(true), DefaultValue(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool AutoCloseEditPanelOnLeave
        {
            get { return _autoCloseEditPanelOnLeave; }
            set { _autoCloseEditPanelOnLeave = value; }
        }


        private bool _useAutoSetValues;
        /// <summary>
        /// Werden die Values bereits im AfterWriteListViewData befüllt?
        /// Alternativ dazu: PELMETRAWriteListViewData()
        /// </summary>
        [
            Category("PELMETRADateValuePairsListControl"), Browsable(true), DefaultValue(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            Description("Werden die Values bereits im AfterWriteListViewData befüllt?\r\nAlternativ dazu: PELMETRAWriteListViewData()")
        ]
        public bool UseAutoSetValues
        {
            get { return _useAutoSetValues; }
            set { _useAutoSetValues = value; }
        }



        private PELMETRADateValueDataType _dataType;
        /// <summary>
        /// Datentyp
        /// </summary>                 
        [
            Category("PELMETRADateValuePairsListControl"), Browsable(true), DefaultValue(PELMETRADateValueDataType.Undefined),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            Description("Datentyp?")
        ]
        public PELMETRADateValueDataType DataType
        {
            get { return _dataType; }
            // The value column editor is added here, after the date column editor that the
            // constructor already added. String adds no column editor. Setting DataType more
            // than once calls the add methods again for CH_VALUE each time.
            set
            {
                _dataType = value;
                switch (_dataType)
                {
                    case PELMETRADateValueDataType.Date: itemEditor.PELMETRAAddDateDropDownColumn(PELMETRAEditDateValuePairListViewItem.CH_VALUE); break;
                    case PELMETRADateValueDataType.Integer: itemEditor.PELMETRAAddIntegerTexBoxColumn(PELMETRAEditDateValuePairListViewItem.CH_VALUE); break;
                    case PELMETRADateValueDataType.Decimal: itemEditor.PELMETRAAddCurrencyTexBoxColumn(PELMETRAEditDateValuePairListViewItem.CH_VALUE); break;
                    case PELMETRADateValueDataType.String: break;
                }
                itemEditor.ApplyToListView(ListView, true);
            }
        }

        private string _columnHeaderName = "Datum";
        /// <summary>
        /// Column-Header-Text der ersten Spalte
        /// </summary>                        
        [
            Category("PELMETRADateValuePairsListControl"), Browsable(true), DefaultValue("Datum"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            Description("Column-Header-Text der ersten Spalte")
        ]
        public string ColumnHeaderName
        {
            get { return _columnHeaderName; }
            set 
            { 
                _columnHeaderName = value;
                // In design mode the headers are never created, so this setter only stores the
                // text.
                if (ListView != null && ListView.PELMETRAColumnHeaders != null)
                {
                    var tCH = ListView.PELMETRAColumnHeaders[PELMETRAEditDateValuePairListViewItem.CH_DATE];
                    // Header lookup by key can return null, for example before the headers exist
                    // in design mode. In that case only the field is stored.
                    if (tCH != null) tCH.Text = value;                    
                }
            }
        }

        private string _columnHeaderValue = "Wert";
        /// <summary>
        /// Column-Header-Text der zweiten Spalte
        /// </summary>                     
        [
            Category("PELMETRADateValuePairsListControl"), Browsable(true), DefaultValue("Wert"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            Description("Column-Header-Text der zweiten Spalte")
        ]
        public string ColumnHeaderValue
        {
            get { return _columnHeaderValue; }
            set
            {
                _columnHeaderValue = value;
                if (ListView != null && ListView.PELMETRAColumnHeaders != null)
                {
                    var tCH = ListView.PELMETRAColumnHeaders[PELMETRAEditDateValuePairListViewItem.CH_VALUE];
                    if (tCH != null) tCH.Text = value;
                }
            }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListViewItemEditor ItemEditor
        {
            get { return itemEditor; }
        }
            

        /// <summary>
        /// Welche DVPs sollen im "Edit" angezeigt werden?
        /// </summary>
        public void PELMETRASetDateValuePairs(IEnumerable<IE2KDateValuePair> yDateValuePairs)
        {
            // Existing rows are cleared first, so calling this again replaces the list instead of
            // appending to it. An empty sequence leaves an empty list. A null sequence throws
            // inside the foreach after the list has already been cleared.
            PELMETRAClearList();
            var tNewLVItems = new List<PELMETRAEditDateValuePairListViewItem>();
            foreach (IE2KDateValuePair tDVP in yDateValuePairs)
            {
                tNewLVItems.Add(new PELMETRAEditDateValuePairListViewItem(tDVP));
            }
            // All rows are added in one bulk call rather than one PELMETRAAddListViewItem call per
            // row.
            PELMETRABulkAddItems(tNewLVItems);            
        }

        /// <summary>
        /// Übergibt alle Tags (DVPs) der vorhandenen Items in einem DVP-Array
        /// </summary>
        public IE2KDateValuePair[] PELMETRAGetDateValuePairs()
        {
            return this.PELMETRAGetItemTags<IE2KDateValuePair>();
        }

        /// <summary>
        /// Übergibt alle Tags (DVPs) der vorhandenen Items in einem DVP-Array.
        /// Bitte drauf achten, dass der angegebene Typ auch tatsächlich auf jedes DVP zutrifft
        /// </summary>
        public T[] PELMETRAGetDateValuePairs<T>()
        {
            return this.PELMETRAGetItemTags<T>();
        }

        /// <summary>
        /// Manchmal ist es günstiger, nach dem Datenfüllen der LV-Items die neuen Daten in die DatumWertePaare zu schreiben.
        /// Die Methode PELMETRAWriteListViewData() ist für die DVP-Inhalte zuständig
        /// </summary>
        public void PELMETRAWriteListViewData()
        {
            // Validation is forced first so that a value still open in the edit panel reaches the
            // list item before the items are read back.
            itemEditor.ForceValidation();          
            // Every row is written back, including rows that were not edited. Dates and values
            // that fail to parse become MinValue or 0.
            foreach (PELMETRAEditDateValuePairListViewItem tLVItem in this.ListView.Items)
            {             
                tLVItem.DVP.Date = tLVItem.GetDate();
                // Only the value field that matches the control's DataType is written.
                // Undefined writes only the date.
                switch (_dataType)
                {
                    case PELMETRADateValueDataType.String:
                        tLVItem.DVP.StringValue = tLVItem.GetStringValue();
                        break;
                    case PELMETRADateValueDataType.Date:
                        tLVItem.DVP.DateValue = tLVItem.GetDateValue();
                        break;
                    case PELMETRADateValueDataType.Integer:
                        tLVItem.DVP.IntegerValue = tLVItem.GetIntegerValue();
                        break;
                    case PELMETRADateValueDataType.Decimal:
                        tLVItem.DVP.DecimalValue = tLVItem.GetDecimalValue();
                        break;                    
                }
            }
        }

        #region Konstruktor / Destruktor
        /// <summary>
        /// Designer hosting skips the whole setup block, because it runs only when
        /// CALNETECRunMode.Active is set. At design time the list therefore has no column headers,
        /// no editor columns and no editor event handlers.
        /// </summary>
        public PELMETRAEditDateValuePairsListControl()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                UseImageCache = true;
                // Single selection is assumed by the delete handling, which removes only the first
                // selected item.
                this.MultiSelect = false;
                this.TrapRefreshItem = true;

                                               
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
                PELMETRAConfig.MovingBehaviour = PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle;
                PELMETRAConfig.CustomizePossible = false; // kein "SetLook" - Menu!
                PELMETRAConfig.Details.Possible = false; // kein "Detail" - Section!
                PELMETRAConfig.SimpleToolstripVisible = true; // das simple-ToolStrip ist sichtbar 

                                                         // kein "Löschen" - Warning!
                PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;

                PELMETRAConfig.UseDelayedLoad = true;

                PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TABLE.InsertRow;
                PELMETRASimpleListContextMenu.biEditOrOpen.Possible = false;

                PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
                PELMETRASimpleListContextMenu.biMoveDown.Possible = true;

                // Columnheaders erzeugen
                this.PELMETRAApplyColumnHeadersFrom(new PELMETRAEditDateValuePairListViewItem(null), true);
                this.ListView.GridLines = true;
                // Editoren konfigurieren
                itemEditor.PELMETRAAddDateDropDownColumn(PELMETRAEditDateValuePairListViewItem.CH_DATE);

                // These handlers are attached only in run mode, together with the rest of the
                // editor setup.
                itemEditor.AfterWriteListViewItemData += new PELMETRAListViewEditorItemEventHandler(itemEditor_AfterWriteListViewItemData);
                itemEditor.EditControlTextChanged += new PELMETRAListViewEditorEventHandler(itemEditor_EditControlTextChanged);
                itemEditor.AddNewListViewItem += new EventHandler(itemEditor_AddNewListViewItem);
                itemEditor.LeaveEditPanel += new EventHandler(itemEditor_LeaveEditPanel);
            }
        }

        private void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
        {
            this.PELMETRANotifyEventOccurred(new PELMETRANotificationEventArgs(e.EditControl, PELMETRANotificationEventType.ControlTextChange, ""));
        }

        /// <summary>
        /// Write-back happens per row here only when UseAutoSetValues is true. Otherwise the DVPs
        /// stay unchanged until PELMETRAWriteListViewData is called.
        /// </summary>
        private void itemEditor_AfterWriteListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {            
            if (_useAutoSetValues)
            {            
                // The cast assumes that every edited row is a
                // PELMETRAEditDateValuePairListViewItem. Any other row type makes tLVItem null, and
                // the next line throws.
                var tLVItem = e.SelectedItem as PELMETRAEditDateValuePairListViewItem;
                tLVItem.DVP.Date = tLVItem.GetDate();
                switch (_dataType)
                {
                    case PELMETRADateValueDataType.String:
                        tLVItem.DVP.StringValue = tLVItem.GetStringValue();
                        break;
                    case PELMETRADateValueDataType.Date:
                        tLVItem.DVP.DateValue = tLVItem.GetDateValue();
                        break;
                    case PELMETRADateValueDataType.Integer:
                        tLVItem.DVP.IntegerValue = tLVItem.GetIntegerValue();
                        break;
                    case PELMETRADateValueDataType.Decimal:
                        tLVItem.DVP.DecimalValue = tLVItem.GetDecimalValue();
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Komponenten-Designer
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.itemEditor = new PELMETRAListViewItemEditor(this.components);
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new Size(328, 74);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new Point(0, 77);
            this.panelDetails.Size = new Size(328, 165);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new Size(328, 0);
            // 
            // panelContents
            // 
            this.panelContents.Size = new Size(328, 242);
            // 
            // PELMETRAEditDateValuePairsListControl
            // 
            this.Name = "PELMETRADictionaryListControl";
            this.Size = new Size(356, 242);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void itemEditor_LeaveEditPanel(object sender, EventArgs e)
        {            
            // The panel is hidden only when focus has left the whole control. Moving focus between
            // the list and the edit panel keeps it open.
            if (!this.ContainsFocus) itemEditor.PELMETRAHideEditPanel();
        }

        /// <summary>
        /// Wenn das Editpanel am Ende auf irgendetwas anderem als ein „add new“ steht und der User drückt die Enter-Taste,
        /// dann wird automatisch ein Datum zum addTagWertPaar hinzugefügt
        /// </summary>      
        private void itemEditor_AddNewListViewItem(object sender, EventArgs e)
        {
            this.AddNew();
        }

        private void AddNew()
        {
            // AddNew can be raised by the editor, so calls from other threads are marshalled to
            // the UI thread before the list is touched.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.AddNew));
                return;
            }
                        
            if (this.PELMETRACanAddNew())
            {
                // Subscribers may supply their own data holder. If none is supplied, a
                // PELMETRADateValuePair of the current DataType is created, so the new row always
                // has a tag.
                var tDataHolder = this.OnPELMETRACreateNewDataHolder(new PELMETRADateValuePairListEventArgs());                
                var tNewLVItem = new PELMETRAEditDateValuePairListViewItem(tDataHolder);                
                this.PELMETRAAddListViewItem(tNewLVItem);
                // select New, so the click on delete (in editpanel) will work
                ListView.PELMETRASelectSingleItem(tNewLVItem, false);
                // Listeners are told that the value changed after the row has been added.
                this.PELMETRANotifyEventControlValueChanged();
            }
        }

        protected virtual IE2KDateValuePair OnPELMETRACreateNewDataHolder(PELMETRADateValuePairListEventArgs e)
        {
            this.RaisePELMETRACreateNewDataHolder(this, e);
            // If a handler leaves DataHolder null, a default data holder is created here.
            if(e.DataHolder == null) e.DataHolder = new PELMETRADateValuePair(_dataType);
            return e.DataHolder;
        }

        #region Menüsteuerung

        /// <summary>
        /// Wird aufgerufen, nachdem der Benutzer seine Eingabe im Kontextmenü getätigt hat. Es sollte stets die Basismethode aufgerufen werden (base.OnPELMETRAHandleMenuOperation(e););
        /// </summary>        
        public override void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            // The base class is called first, as the summary above requires.
            base.OnPELMETRAHandleMenuOperation(e);
            if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
            {
                // The parent form is validated before the click is handled, so a pending edit is
                // committed before a new row is added. This assumes the control sits on a form,
                // because ParentForm is null otherwise.
                this.ParentForm.Validate();
                // Only the "ADDNEW" item is handled here. Other menu items rely on the base
                // handling.
                if (e.ClickedMenuItem.Name == "ADDNEW") this.AddNew();                
            }
        }


        protected override void OnPELMETRAListViewDeleteSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            // The base class runs first. Removal then depends on PELMETRACanDelete.
            base.OnPELMETRAListViewDeleteSelectedItems(e);
            if (this.PELMETRACanDelete())
            {
                // Only the first selected item is removed, which matches the MultiSelect = false
                // setting in the constructor.
                PELMETRAListViewItemBase tItem = e.PELMETRAFirstSelectedItem;
                // The index is taken before removal, so the selection can move to the previous
                // position afterwards.
                var tIndex = tItem.Index;
                this.ListView.PELMETRARemoveItem(tItem);
                ListView.PELMETRASelectSingleItem(tIndex, PELMETRAListViewSelectionMove.PreviousIndex, false);
                               
                this.PELMETRANotifyEventControlValueChanged();
            }
        }
        #endregion
    }


    [Serializable]
    public class PELMETRAEditDateValuePairListViewItem : PELMETRAListViewItem
        {
            public const string CH_ICON = "ICON";
            public const string CH_DATE = "DATE";
            public const string CH_VALUE = "VALUE";

            public IE2KDateValuePair DVP
            {
                get { return this.Tag as IE2KDateValuePair; }                
            }

            /// <summary>
            /// merkt sich das DVP als Tag für spätere Zeichenmethoden
            /// </summary>
            public PELMETRAEditDateValuePairListViewItem(IE2KDateValuePair yDVP)
            {
                this.Tag = yDVP;     
            }

            /// <summary>
            /// The subitem indexes follow the column order set in ApplyColumnHeaders: 0 is the
            /// icon, 1 is the date and 2 is the value. Reordering those columns breaks these
            /// getters.
            /// </summary>
            public DateTime GetDate()
            {
                // Unparsable or empty text in the date column yields DateTime.MinValue, because
                // TryParse sets its out value to MinValue when it fails. That value is then
                // written into the DVP without any error.
                var tD = DateTime.MinValue; DateTime.TryParse(this.SubItems[1].Text, out tD);
                return tD;
            }

            public string GetStringValue()
            {return SubItems[2].Text;}

            public DateTime GetDateValue()
            {
                // An unparsable value cell gives DateTime.MinValue, the same as GetDate.
                var tD = DateTime.MinValue; DateTime.TryParse(this.SubItems[2].Text, out tD);
                return tD;
            }

            public int GetIntegerValue()
            {
                // Unparsable or out-of-range text becomes 0. For example, "abc" and "99999999999"
                // both give 0.
                int tI = 0; int.TryParse(this.SubItems[2].Text, out tI);
                return tI;
            }

            public decimal GetDecimalValue()
            {
                // Text that fails to parse gives 0 as the amount. TryParse uses the current
                // culture, so the decimal separator follows the user's locale.
                decimal tDec; tDec = 0; decimal.TryParse(this.SubItems[2].Text, out tDec);
                return tDec;
            }

            public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
            {
                // The icon column is read-only, so the editor never writes to subitem 0.
                yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 20, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20,0,PELMETRAListSortType.None, "", "").ReadOnly = true;
                yLCB.PELMETRAAddColumnHeader(CH_DATE, "Datum", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
                // Only the value column auto-sizes to the list view. The date column keeps its
                // fixed width of 150.
                yLCB.PELMETRAAddColumnHeader(CH_VALUE, "Wert", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30,0,PELMETRAListSortType.None, "", "");
            }

            public override bool OnRefreshEffectiveFromTag(
                object yTag,
                out bool yClearInternalSubItemsAfterwards)
            {
                ImageKeyPath = PELMETRAImageNames.DOCUMENT.Draft;

                this.UseItemStyleForSubItems = false;
                // The item text is the icon column. Date and value are appended as subitems 1 and
                // 2, which matches the indexes the getters read.
                this.Text = ""; this.AddDateZ(this.DVP.Date);

                // This switch uses the DVP's own DataType, not the control's DataType. A data
                // holder whose type differs from the control's is displayed by its own type, but
                // it is written back by the control's type.
                switch (DVP.DataType)
                {
                    case PELMETRADateValueDataType.Date: this.AddDateZ(DVP.DateValue); break;
                    case PELMETRADateValueDataType.Integer: this.AddIntegerZ(DVP.IntegerValue); break;
                    case PELMETRADateValueDataType.Decimal: this.AddDecimalZ(DVP.DecimalValue); break;
                    case PELMETRADateValueDataType.String:
                    // Unknown types fall through to String, and so does Undefined.
                    default: this.Add(DVP.StringValue); break;
                }

                // The internal subitems are cleared after the refresh, so each refresh rebuilds
                // them from the tag.
                yClearInternalSubItemsAfterwards = true;
                return true;
            }            
        }

    [Serializable]
    public class PELMETRADateValuePairListEventArgs : EventArgs
    {
        private IE2KDateValuePair _dataHolder;

        public PELMETRADateValuePairListEventArgs() :base()
        {}

        public PELMETRADateValuePairListEventArgs(IE2KDateValuePair yDataHolder) : base()
        { _dataHolder = yDataHolder; }

        public IE2KDateValuePair DataHolder
        {
            get { return _dataHolder; }
            set { _dataHolder = value; }
        }
    }    
}
