/*
 * Loads a CSV file into a virtual-mode list of data-table rows and lets the user assign import
 * field definitions to its columns by dragging them onto column headers. Two serializable
 * descriptor classes carry the CSV settings into the load: file name, encoding, whether the first
 * line holds column names, separator and text delimiter. The public load call stores the
 * descriptor and an optional callback, then starts the base class's async load, which calls back
 * here to build the table and one list item per row and finally runs the callback once. An
 * assignment lives in a data column's Tag and caption and is shown by coloring the matching list
 * sub-items, which sit one position to the right of the data column index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.DataTables;
using CALNETEC.Windows.Forms.DragDrop;
using System.Drawing;
using System.Xml.Serialization;
using System.Text;
using CALNETEC.Windows.Forms.Exceptions;

namespace CALNETEC.Windows.Forms.DataImport
{
    /// <summary>
    /// Adds the file name and text encoding to the CSV parsing settings, so one object fully
    /// describes which file to read and how; the parameterless constructor leaves the encoding null
    /// and the file name empty.
    /// </summary>
    [Serializable()]
    public class E2KCSVFileDescriptor : E2KCSVDescriptor
    {
        private string _fileName = "";
        private Encoding _encoding;

        public E2KCSVFileDescriptor()
        { }

        public E2KCSVFileDescriptor(string yFileName, bool yFirstLineColumnNames, Encoding yEncoding, char yColumnSeparatorChar = ';', char yTextDelimiterChar = '"')
            : base(yFirstLineColumnNames, yColumnSeparatorChar, yTextDelimiterChar)
        {
            _fileName = yFileName;
            _encoding = yEncoding;
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        public Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }
    }

    /// <summary>
    /// CSV parsing settings without a source; unless changed, the separator is a semicolon, the
    /// text delimiter a double quote and the first line is treated as data.
    /// </summary>
    [Serializable()]
    public class E2KCSVDescriptor
    {
        private bool _firstLineColumnNames;
        private Char _columnSeparatorChar = ';';
        private Char _textDelimiterChar = '"';

        public E2KCSVDescriptor()
        {
        }

        public E2KCSVDescriptor(bool yFirstLineColumnNames, Char yColumnSeparatorChar = ';', Char yTextDelimiterChar = '"')
        {
            _firstLineColumnNames = yFirstLineColumnNames;
            _columnSeparatorChar = yColumnSeparatorChar;
            _textDelimiterChar = yTextDelimiterChar;
        }

        public Char ColumnSeparatorChar
        {
            get { return _columnSeparatorChar; }
            set { _columnSeparatorChar = value; }
        }
        public Char TextDelimiterChar
        {
            get { return _textDelimiterChar; }
            set { _textDelimiterChar = value; }
        }
        public bool FirstLineColumnNames
        {
            get { return _firstLineColumnNames; }
            set { _firstLineColumnNames = value; }
        }

    }

    /// <summary>
    /// Liste der Datentabellen-Einträge (ExtendedListView abgeleitet)
    /// </summary>
    public class PELMETRADataImportDataTableListControl : PELMETRADataTableListControl
    {
        /// <summary>
        /// Key object under which DefinitionRemoved handlers are stored in the inherited Events
        /// list; it must stay the same instance for add, remove and raise to match.
        /// </summary>
        private object _eventKeyDefinitionRemoved = new object();

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public PELMETRADataImportDataTableListControl()
        {
            InitializeComponent();

            // The drag-and-drop setup runs only while the application is running, not in the
            // designer; with DragDropSupport set to None, drops are handled only by the two native
            // handlers wired here.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                VirtualMode = true; //Erwartet daher dass der OnPELMETRAGetListViewItemAsync-Event verdrahtet ist

                //Erweiterung im DragNDrop
                PELMETRAConfig.DragDropSupport = PELMETRAListViewDragDropSupport.None;
                PELMETRAConfig.DragDropHandler.HandleDragDrop = true;
                PELMETRADragDropHandler.NativeDragOver += PELMETRADragDropHandler_NativeDragOver;
                PELMETRADragDropHandler.NativeDragDrop += PELMETRADragDropHandler_NativeDragDrop;
            }
        }

        /// <summary>
        /// Set by each load call and cleared after it has run once, so a later load without a
        /// callback does not repeat an earlier one.
        /// </summary>
        private Action _callBackAfterBulkAddItemsFinished;
        /// <summary>
        /// Datentabelle im Listenformat befüllen
        /// (ASync)
        /// </summary>
        /// <param name="yDescriptor"></param>
        /// <returns>ASync Method</returns>
        public void PELMETRASetDataTableFromCSVFileDescriptorASync(E2KCSVFileDescriptor yDescriptor, Action yCallBackAfterBulkAddItemsFinished = null)
        {
            _descriptor = yDescriptor;
            _callBackAfterBulkAddItemsFinished = yCallBackAfterBulkAddItemsFinished;
            // Returns before the rows are loaded; the table and items are built in
            // OnPELMETRAGetListViewItemsToLoadAsync and the callback runs in
            // OnPELMETRAAfterListViewItemsLoadedAsync.
            PELMETRAStartLoadListAsync(100);
        }

        /// <summary>
        /// Written by the public load call and read by the async load, so it must be set before
        /// PELMETRAStartLoadListAsync starts.
        /// </summary>
        E2KCSVFileDescriptor _descriptor;
        protected override PELMETRAListViewItemBase[] OnPELMETRAGetListViewItemsToLoadAsync()
        {
            // Parses the whole file described by _descriptor into a new table and installs it
            // before items are built, so every item references a row of the current DataTable.
            var dataTable = DataTables.PELMETRADataTableHelper.PELMETRAGetDataTableFromCSVFileDescriptor(_descriptor, null);
            PELMETRASetDataTable(dataTable, false);

            var items = new List<PELMETRADataTableListViewItem>();
            // A missing table or one with no columns yields an empty item array rather than an
            // error.
            if ((DataTable != null) && (DataTable.Columns.Count > 0))
            {
                foreach (PELMETRADataTableRow row in DataTable.Rows)
                {
                    var item = new PELMETRADataTableListViewItem(row, ShowRowIndex);
                    items.Add(item);
                }
            }

            return items.ToArray(); ;
        }

        protected override void OnPELMETRAAfterListViewItemsLoadedAsync(EventArgs e)
        {
            base.OnPELMETRAAfterListViewItemsLoadedAsync(e);
            // Runs the caller's callback after the base has finished its own handling, then drops
            // it so it fires at most once per load.
            if (_callBackAfterBulkAddItemsFinished != null)
            {
                _callBackAfterBulkAddItemsFinished();
                _callBackAfterBulkAddItemsFinished = null;
            }
        }

        private void PELMETRADragDropHandler_NativeDragOver(object ySender, NativeDragDropEventArgs e)
        {
            // Starts from no effect so that any other data, or a pointer over the row-index column
            // or outside the columns, is refused.
            e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(typeof(PELMETRADataImportFieldDefinition)))
            {
                PELMETRAGetColumHeaderAtMousePosition();
                int colIndex = ListView.GetColumnAtMousePosition();
                if (colIndex > 0)
                {
                    colIndex--; // - 1, da -1=None, 0=ColumHeader, 1=SubColumn1
                    PELMETRADataTableColumn column = DataTable.Columns[colIndex];

                    // Only copy is offered, and only if the drag source allows it; the assignment
                    // itself happens on drop.
                    e.Effect = e.AllowedEffects & DragDropEffects.Copy;
                }
            }
        }
        private void PELMETRADragDropHandler_NativeDragDrop(object ySender, NativeDragDropEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(PELMETRADataImportFieldDefinition)))
            {
                var definition = e.Data.GetData(typeof(PELMETRADataImportFieldDefinition)) as PELMETRADataImportFieldDefinition;
                if (definition != null)
                {
                    PELMETRAGetColumHeaderAtMousePosition();
                    int colIndex = ListView.GetColumnAtMousePosition();
                    if (colIndex > 0)
                    {
                        colIndex--; // - 1, da -1=None, 0=ColumHeader, 1=SubColumn1
                        // Example: a drop on list column 3 assigns the definition to data column
                        // 2, and SetColumnDefinition later colors list sub-item 3.
                        SetColumnDefinition(colIndex, definition);
                    }
                }
            }
        }
        protected override void OnPELMETRAListViewDragDropOperationEnded(PELMETRADragDropResultEventArgs e)
        {
            base.OnPELMETRAListViewDragDropOperationEnded(e);
        }

        protected override void OnPELMETRADragDropAcceptData(PELMETRADragDropAcceptDataEventArgs e)
        {
            base.OnPELMETRADragDropAcceptData(e);
        }
        protected override void OnPELMETRADragDropHandleDropOrPaste(PELMETRADragDropHandleDropOrPasteEventArgs e)
        {
            base.OnPELMETRADragDropHandleDropOrPaste(e);
        }

        protected override void OnPELMETRADragDropExternalItemsAcceptData(PELMETRADragDropExternalItemsAcceptedDropEventArgs e)
        {
            base.OnPELMETRADragDropExternalItemsAcceptData(e);
        }
        protected override void OnPELMETRADragDropHandleExternalDropOrPaste(PELMETRADragDropHandleExternalDropOrPasteEventArgs e)
        {
            base.OnPELMETRADragDropHandleExternalDropOrPaste(e);
        }

        public event PELMETRADataImportFieldDefinitionEventHandler DefinitionRemoved
        {
            add { Events.AddHandler(_eventKeyDefinitionRemoved, value); }
            remove { Events.RemoveHandler(_eventKeyDefinitionRemoved, value); }
        }
        /// <summary>
        /// True when at least one DefinitionRemoved handler is subscribed.
        /// </summary>
        protected bool IsHookedDefinitionRemoved()
        {
            return Events[_eventKeyDefinitionRemoved] != null;
        }
        private void RaiseDefinitionRemoved(object ySender, PELMETRADataImportFieldDefinitionEventArgs yArgs)
        {
            PELMETRADataImportFieldDefinitionEventHandler handler = Events[_eventKeyDefinitionRemoved] as PELMETRADataImportFieldDefinitionEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        public void ResetColumnDefinition(int yColumnIndex)
        {
            // Out-of-range indexes are ignored silently; the index is a data column index, not a
            // list column index.
            if ((yColumnIndex >= 0) && (yColumnIndex < DataTable.Columns.Count))
            {
                PELMETRADataTableColumn column = DataTable.Columns[yColumnIndex];
                // The caption falls back to the zero-based column index, e.g. "[2]" for data
                // column 2.
                column.Caption = string.Format("[{0}]", yColumnIndex);

                var definition = column.Tag as PELMETRADataImportFieldDefinition;
                // Subscribers are told which definition was detached before the Tag is cleared, so
                // they still receive the definition object.
                if (definition != null) RaiseDefinitionRemoved(this, new PELMETRADataImportFieldDefinitionEventArgs(definition));

                column.Tag = null;

                // Sub-item index is data column index plus one because list column 0 holds the row
                // index; an unassigned column here gets Snow, while ResetColumnDefinitions uses
                // the list's back color.
                SetColumnBackColor(yColumnIndex + 1, Color.Snow);
            }
        }

        public void SetColumnDefinition(int yColumnIndex, PELMETRADataImportFieldDefinition yDefinition)
        {
            if ((yColumnIndex >= 0) && (yColumnIndex < DataTable.Columns.Count))
            {
                // Writes the column index into the definition itself; RefreshColumnDefinitions
                // later matches definitions to columns through this value.
                yDefinition.ColumnIndex = yColumnIndex;

                PELMETRADataTableColumn column = DataTable.Columns[yColumnIndex];
                // Example: a definition named "Name" dropped on data column 2 gets caption
                // "[n]:Name", where n is whatever ColumnIndexBase1 returns. A definition already
                // in the Tag is replaced without DefinitionRemoved being raised.
                column.Caption = string.Format("[{0}]:{1}", yDefinition.ColumnIndexBase1, yDefinition.ColumnName);
                column.Tag = yDefinition;

                //ColorAdvMainSubCaptionBlock    #F0FFF0    Color [Honeydew]
                SetColumnBackColor(yColumnIndex + 1, Color.Honeydew);
            }
        }

        /// <summary>
        /// Takes a list sub-item index, not a data column index; it walks every list item returned
        /// by PELMETRAGetItems, so the coloring applies only to items that exist at the time of the
        /// call.
        /// </summary>
        public void SetColumnBackColor(int yColumnIndex, Color yColor)
        {
            foreach (PELMETRAListViewItem item in ListView.PELMETRAGetItems())
            {
                // Without this, WinForms draws all sub-items with the item's own style and ignores
                // the per-sub-item BackColor.
                item.UseItemStyleForSubItems = false;
                item.SubItems[yColumnIndex].BackColor = yColor;
            }
        }

        /// <summary>
        /// Clears every column's assignment without raising DefinitionRemoved, unlike
        /// ResetColumnDefinition.
        /// </summary>
        public void ResetColumnDefinitions()
        {
            for (int ii = 0; ii < DataTable.Columns.Count; ii++)
            {
                PELMETRADataTableColumn column = DataTable.Columns[ii];
                column.Caption = string.Format("[{0}]", ii);
                column.Tag = null;

                SetColumnBackColor(ii + 1, ListView.BackColor);
            }

        }

        /// <summary>
        /// Rebuilds every column's caption, Tag and color from the given definitions; columns with
        /// no matching definition are cleared, and definitions whose ColumnIndex is outside the
        /// table are ignored.
        /// </summary>
        public void RefreshColumnDefinitions(IEnumerable<PELMETRADataImportFieldDefinition> yDefinitions)
        {
            // The sequence is copied into a list once, so it is enumerated only once even though
            // it is searched once per column.
            List<PELMETRADataImportFieldDefinition> definitionsList = new List<PELMETRADataImportFieldDefinition>(yDefinitions);

            for (int ii = 0; ii < DataTable.Columns.Count; ii++)
            {
                // When several definitions share a ColumnIndex, the first in the sequence wins and
                // the others are not shown.
                var definition = definitionsList.FirstOrDefault(x => x.ColumnIndex == ii);
                if (definition != null)
                {

                    PELMETRADataTableColumn column = DataTable.Columns[ii];
                    column.Caption = string.Format("[{0}]:{1}", definition.ColumnIndexBase1, definition.ColumnName);
                    column.Tag = definition;
                    SetColumnBackColor(ii + 1, Color.Honeydew);
                }
                else
                {
                    PELMETRADataTableColumn column = DataTable.Columns[ii];
                    column.Caption = string.Format("[{0}]", ii);
                    column.Tag = null;

                    SetColumnBackColor(ii +1, ListView.BackColor);
                }
            }
        }



        #region " Dispose "

        /// <summary>
        /// Ueberschreibt Procedur "Dispose" in der MDI-Mutter 
        /// Aufraeumen 
        /// </summary> 
        /// <param name="disposing"></param> 
        /// <remarks></remarks> 
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on explicit disposal, then lets the base
            // release the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region " Zusätzlicher Designer-generierter Code "

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. Der Inhalt 
        /// der Methode darf nicht mit dem Code-Editor geändert werden. 
        /// </summary> 
        /// <remarks></remarks> 
        private void InitializeComponent()
        {
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new System.Drawing.Size(616, 255);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new System.Drawing.Point(0, 258);
            this.panelDetails.Size = new System.Drawing.Size(616, 165);
            // 
            // panelContents
            // 
            this.panelContents.Location = new System.Drawing.Point(0, 4);
            this.panelContents.Size = new System.Drawing.Size(616, 423);
            // 
            // PELMETRADataImportDataTableListControl
            // 
            this.Name = "PELMETRADataImportDataTableListControl";
            this.Size = new System.Drawing.Size(644, 427);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion " Zusätzlicher Designer-generierter Code "
    }
}
